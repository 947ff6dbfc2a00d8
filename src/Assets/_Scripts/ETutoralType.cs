/// <summary>
/// Tutorial kinds; GamePlay is another name for PlayGame, both zero.
/// </summary>
public enum ETutoralType
{
	PlayGame,
	GamePlay = PlayGame,
	ItemConstructor,
	ItemHammer,
	SkillDamageUpgrade,
	SkillCriticalHit,
	SkillAttakRange,
	StartZombieWave,
}
