// Stand-in for UnityEngine's DeviceType (engine not available here).
namespace UnityEngine
{
	public enum DeviceType
	{
		Unknown,
		Handheld,
		Console,
		Desktop,
	}
}
