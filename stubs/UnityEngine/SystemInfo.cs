// Stand-in for UnityEngine's SystemInfo (engine not available here): a plain handheld device.
namespace UnityEngine
{
	public static class SystemInfo
	{
		/// <summary>
		/// Fixed values here; Unity reports the actual device.
		/// </summary>
		public static string deviceModel => "Stand-in Phone";
		public static string deviceName => "stand-in";
		public static DeviceType deviceType => DeviceType.Handheld;
	}
}
