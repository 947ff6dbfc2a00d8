// Values are the "type" column of the tutorial CSV.
public enum TutorialType
{
	Type_Dialogue = 0,
	Type_MakeTower = 1,
	Type_Swife = 2,
	Type_ZombieWave = 3,
	Type_UseSkill = 4,
	Type_ZombieThrow = 5,
	Type_TutorialEnd = 6,
}
