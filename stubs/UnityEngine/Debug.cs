// Stand-in for UnityEngine's Debug (engine not available here): logs go to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		internal static bool quiet;

		public static void Log(object message) { if (!quiet) Console.WriteLine(message); }
		public static void LogWarning(object message) { if (!quiet) Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
