// Stand-in for NGUI: Localization, the key -> text table of the current language. The table is the
// plain file data/Localization.csv under UnityEngine.Engine.DataPath: first line
// "KEY,<language>,<language>...", then one line per key (fields may be "quoted", "" for a quote).
// Get answers the key itself when the key is absent, and the first language column when the
// current language has no column. LoadScenarioCSV adds a scenario's own text, in the same format,
// until ReleaseScenarioCSV.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Localization
{
	class Table
	{
		public string[] languages = new string[0];
		public Dictionary<string, string[]> rows = new Dictionary<string, string[]>();

		public string Find(string key, string language)
		{
			string[] vals;
			if (!rows.TryGetValue(key, out vals)) return null;
			int col = Array.IndexOf(languages, language);
			if (col < 0) col = 0;
			return col < vals.Length ? vals[col] : (vals.Length > 0 ? vals[0] : "");
		}
	}

	static Table mMain;
	static string mMainPath;
	static Table mScenario;
	static string mLanguage;

	static Table main
	{
		get
		{
			// Read once per data folder (the start may point the engine at another folder).
			string path = Path.Combine(Engine.DataPath, "Localization.csv");
			if (mMain == null || mMainPath != path)
			{
				mMain = new Table();
				mMainPath = path;
				if (File.Exists(path)) Read(File.ReadAllText(path, Encoding.UTF8), mMain);
				else Debug.LogWarning("Localization: no " + path + "; keys are shown as they are");
			}
			return mMain;
		}
	}

	/// <summary>The current language: a column name of the table.</summary>
	public static string language
	{
		get
		{
			if (mLanguage == null) mLanguage = main.languages.Length > 0 ? main.languages[0] : "";
			return mLanguage;
		}
		set
		{
			mLanguage = value ?? "";
		}
	}

	/// <summary>The text of key in the current language; the key itself when the key is absent.</summary>
	public static string Get(string key)
	{
		if (string.IsNullOrEmpty(key)) return key;
		string lang = language;
		string v = mScenario != null ? mScenario.Find(key, lang) : null;
		if (v == null) v = main.Find(key, lang);
		return v ?? key;
	}

	/// <summary>
	/// Loads a scenario's text table (same CSV form) on top of the main one. Without merge the text
	/// of an earlier scenario is dropped first.
	/// </summary>
	public static void LoadScenarioCSV(byte[] bytes, bool merge)
	{
		if (bytes == null) return;
		Table t = new Table();
		Read(new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'), t);
		if (!merge || mScenario == null)
		{
			mScenario = t;
			return;
		}
		// Merging keeps the earlier rows and adds or replaces with the new ones, column by name.
		foreach (KeyValuePair<string, string[]> kv in t.rows)
		{
			string[] vals = new string[mScenario.languages.Length];
			for (int i = 0; i < vals.Length; i++)
			{
				int col = Array.IndexOf(t.languages, mScenario.languages[i]);
				vals[i] = col >= 0 && col < kv.Value.Length ? kv.Value[col] : (kv.Value.Length > 0 ? kv.Value[0] : "");
			}
			mScenario.rows[kv.Key] = vals;
		}
	}

	/// <summary>Drops the scenario text loaded by LoadScenarioCSV.</summary>
	public static void ReleaseScenarioCSV()
	{
		mScenario = null;
	}

	static void Read(string text, Table t)
	{
		List<List<string>> lines = ParseCsv(text);
		if (lines.Count == 0) return;
		List<string> header = lines[0];
		t.languages = header.GetRange(1, Math.Max(0, header.Count - 1)).ToArray();
		for (int i = 1; i < lines.Count; i++)
		{
			List<string> f = lines[i];
			if (f.Count == 0 || string.IsNullOrEmpty(f[0])) continue;
			t.rows[f[0]] = f.GetRange(1, f.Count - 1).ToArray();
		}
	}

	static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> lines = new List<List<string>>();
		List<string> fields = new List<string>();
		StringBuilder sb = new StringBuilder();
		bool quoted = false, any = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c == '"')
				{
					if (i + 1 < text.Length && text[i + 1] == '"') { sb.Append('"'); i++; }
					else quoted = false;
				}
				else sb.Append(c);
				continue;
			}
			if (c == '"') { quoted = true; any = true; }
			else if (c == ',') { fields.Add(sb.ToString()); sb.Length = 0; any = true; }
			else if (c == '\r') { }
			else if (c == '\n')
			{
				if (any || sb.Length > 0) { fields.Add(sb.ToString()); lines.Add(fields); }
				fields = new List<string>();
				sb.Length = 0;
				any = false;
			}
			else { sb.Append(c); any = true; }
		}
		if (any || sb.Length > 0) { fields.Add(sb.ToString()); lines.Add(fields); }
		return lines;
	}
}
