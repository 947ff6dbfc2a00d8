// Stand-in for UnityEngine's PlayerPrefs (engine not available here): a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null || loadedFrom != Application.persistentDataPath) Reload();
				return values;
			}
		}

		internal static void Reload()
		{
			loadedFrom = Application.persistentDataPath;
			values = new Dictionary<string, object>();
			if (!System.IO.File.Exists(File)) return;
			foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File)))
				values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : (object)pair.Value.GetString();
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static string GetString(string key) => Values.TryGetValue(key, out object v) && v is string s ? s : "";
		public static int GetInt(string key) => Values.TryGetValue(key, out object v) && v is int i ? i : 0;
		/// <summary>
		/// Each setter writes the file at once here, while Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
		}
	}
}
