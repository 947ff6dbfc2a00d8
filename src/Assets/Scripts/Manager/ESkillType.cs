/// <summary>
/// Skill kinds; Skill_AddTowerDamageByPercent is another name for the value 0.
/// </summary>
public enum ESkillType
{
	Skill_TowerDamage = 0,
	Skill_AddTowerDamageByPercent = Skill_TowerDamage,
	Skill_TowerCriticalHit = 1,
	Skill_AttackRange = 2,
	Skill_All = 3,
}
