public enum ETutoralType
{
	GamePlay,
	PlayGame,
	ItemConstructor,
	ItemHammer,
	SkillDamageUpgrade,
	SkillCriticalHit,
	SkillAttakRange,
	StartZombieWave,
}
