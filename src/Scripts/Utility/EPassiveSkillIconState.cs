/// <summary>
/// Icon states in order: Locked (0), Unlocked (1), Enabled (2).
/// </summary>
public enum EPassiveSkillIconState
{
	Locked,
	Unlocked,
	Enabled,
}
