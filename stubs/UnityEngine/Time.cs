// Stand-in for UnityEngine's Time (engine not available here); Engine.RunFrame advances it.
namespace UnityEngine
{
	public static class Time
	{
		// kept as a double, as Unity does, so that a tiny timeScale still moves time on
		internal static double timeAsDouble;
		public static float time { get { return (float)timeAsDouble; } }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		internal static double unscaledTime;
	}
}
