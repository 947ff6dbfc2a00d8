// Stand-in for NGUI's Localization: reads the TextAsset "Localization" (CSV: KEY, then one column a language).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static byte[] mBytes;
	static List<string> mLanguages = new List<string>();
	static Dictionary<string, List<string>> mDictionary = new Dictionary<string, List<string>>();

	// As NGUI: the choice is kept in PlayerPrefs "Language", English until one is chosen.
	public static string language { get { return PlayerPrefs.HasKey("Language") ? PlayerPrefs.GetString("Language") : "English"; } set { PlayerPrefs.SetString("Language", value); } }

	public static string Get(string key)
	{
		return Get(key, true);
	}

	/// <summary>
	/// warnIfMissing is ignored: a missing key comes back unchanged with no warning, where NGUI
	/// logs one in the editor.
	/// </summary>
	public static string Get(string key, bool warnIfMissing)
	{
		if (key == null)
			return null;
		Load();
		int col = mLanguages.IndexOf(language);
		List<string> values;
		if (col > 0 && mDictionary.TryGetValue(key, out values) && col < values.Count && values[col].Length > 0)
			return values[col];
		return key;
	}

	/// <summary>
	/// Runs on every Get and reloads whenever the asset's bytes change; NGUI loads its data on
	/// first use, not on each lookup.
	/// </summary>
	static void Load()
	{
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		byte[] bytes = asset == null ? null : asset.bytes;
		if (bytes == mBytes || bytes != null && mBytes != null && bytes.AsSpan().SequenceEqual(mBytes))
			return;
		mBytes = bytes;
		mLanguages = new List<string>();
		mDictionary = new Dictionary<string, List<string>>();
		if (bytes == null)
			return;
		List<List<string>> rows = ReadCsv(Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'));
		if (rows.Count == 0)
			return;
		mLanguages = rows[0];
		for (int i = 1; i < rows.Count; i++)
		{
			if (rows[i][0].Length > 0)
				mDictionary[rows[i][0]] = rows[i];
		}
	}

	static List<List<string>> ReadCsv(string s)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < s.Length; i++)
		{
			char c = s[i];
			if (quoted)
			{
				if (c != '"')
					field.Append(c);
				else if (i + 1 < s.Length && s[i + 1] == '"')
					field.Append(s[++i]);
				else
					quoted = false;
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Clear();
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < s.Length && s[i + 1] == '\n')
					i++;
				row.Add(field.ToString());
				field.Clear();
				rows.Add(row);
				row = new List<string>();
			}
			else
				field.Append(c);
		}
		if (field.Length > 0 || row.Count > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}
}
