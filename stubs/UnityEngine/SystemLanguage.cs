// Stand-in for UnityEngine's SystemLanguage (engine not available here).
namespace UnityEngine
{
	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
	}
}
