// Stand-in for UnityEngine's Time (engine not available here); Engine.RunFrame advances it.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		internal static float unscaledTime;
	}
}
