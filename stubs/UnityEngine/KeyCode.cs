// Stand-in for UnityEngine's KeyCode (engine not available here).
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Z = 122,
	}
}
