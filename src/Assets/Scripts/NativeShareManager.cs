// The plain stand-in wrapper of the native share service: a screenshot is a small placeholder PNG file, sharing is logged.
using System;
using System.IO;
using UnityEngine;

public class NativeShareManager : SceneSingleton<NativeShareManager>
{
	// a 1x1 PNG
	const string PLACEHOLDER_PNG = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";

	/// <summary>
	/// Path of the last file written here, empty when there is none; DeleteScreenshot relies on it.
	/// </summary>
	private string lastScreenshotPath = string.Empty;

	public string MakeScreenshot()
	{
		// Removes the previous file first, so only the latest screenshot made here stays on disk.
		DeleteScreenshot();

		// The name has one-second resolution: two calls in the same second share a path, and the
		// later write replaces the file.
		string fileName = string.Format("screenshot_{0}.png", DateTime.Now.ToString("yyyyMMddHHmmss"));
		// Does nothing when the folder already exists.
		Directory.CreateDirectory(Application.persistentDataPath);
		lastScreenshotPath = Path.Combine(Application.persistentDataPath, fileName);
		File.WriteAllBytes(lastScreenshotPath, Convert.FromBase64String(PLACEHOLDER_PNG));

		Debug.Log("[Share] screenshot " + lastScreenshotPath);
		return lastScreenshotPath;
	}

	public void DeleteScreenshot()
	{
		if (!string.IsNullOrEmpty(lastScreenshotPath) && File.Exists(lastScreenshotPath))
		{
			File.Delete(lastScreenshotPath);
		}

		lastScreenshotPath = string.Empty;
	}

	public void ShareScreenshotShare(string fileName, string text, string url, bool flag)
	{
		Debug.Log(string.Format("[Share] file={0} text={1} url={2} flag={3}", fileName, text, url, flag));
	}
}
