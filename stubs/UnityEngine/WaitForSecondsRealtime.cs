// Stand-in for UnityEngine's WaitForSecondsRealtime (engine not available here): waits unscaled game time.
namespace UnityEngine
{
	public class WaitForSecondsRealtime
	{
		internal readonly float seconds;

		public WaitForSecondsRealtime(float time) { seconds = time; }
	}
}
