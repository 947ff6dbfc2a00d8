// Stand-in for UnityEngine's Screen (engine not available here): a fixed portrait phone screen.
namespace UnityEngine
{
	internal static class Screen
	{
		/// <summary>
		/// Fixed size here; Unity reports the real screen.
		/// </summary>
		internal static int width = 720;
		internal static int height = 1280;
	}
}
