// Stand-in for UnityEngine's Application (engine not available here).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static string lastURL;

		public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
		/// <summary>
		/// A new temp folder per run; Unity's stays fixed per app.
		/// </summary>
		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-stand-in-" + Guid.NewGuid().ToString("N"));

		public static void OpenURL(string url)
		{
			lastURL = url;
			Debug.Log("OpenURL: " + url);
		}
	}
}
