// Stand-in for UnityEngine's Resources (engine not available here): assets the example registers, text files from the build output.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		internal static void Register(string path, Object asset)
		{
			if (asset is GameObject go) Object.MakePrefab(go);
			if (asset.name == null) asset.name = Path.GetFileName(path);
			assets[path] = asset;
		}

		internal static void Clear() => assets.Clear();

		public static Object Load(string path, Type type)
		{
			if (assets.TryGetValue(path, out Object asset) && asset && type.IsInstanceOfType(asset)) return asset;
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			// Only these extensions are tried; Unity also loads .bytes, .xml and other text asset
			// files.
			foreach (string ext in new[] { ".csv", ".txt", ".json" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var found = new List<T>();
			foreach (var pair in assets)
				if (Path.GetDirectoryName(pair.Key).Replace('\\', '/') == path.TrimEnd('/') && pair.Value is T t && t) found.Add(t);
			return found.ToArray();
		}

		/// <summary>
		/// Does nothing here; Unity frees the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}
}
