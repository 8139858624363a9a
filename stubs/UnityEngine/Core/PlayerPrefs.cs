// Stand-in for the Unity engine: PlayerPrefs, kept in the file Engine.PersistentRoot/PlayerPrefs.txt
// (one "kind<TAB>key<TAB>value" a line, key and value escaped), written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object s_Lock = new object();
		static Dictionary<string, KeyValuePair<char, string>> s_Values;
		static string s_File;

		static string FilePath { get { return Path.Combine(Engine.PersistentRoot, "PlayerPrefs.txt"); } }

		static Dictionary<string, KeyValuePair<char, string>> Values
		{
			get
			{
				string file = FilePath;
				if (s_Values != null && s_File == file) return s_Values;
				s_File = file;
				s_Values = new Dictionary<string, KeyValuePair<char, string>>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3 || p[0].Length != 1) continue;
						s_Values[Unescape(p[1])] = new KeyValuePair<char, string>(p[0][0], Unescape(p[2]));
					}
				return s_Values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		static void Set(string key, char kind, string value)
		{
			lock (s_Lock)
			{
				Values[key ?? ""] = new KeyValuePair<char, string>(kind, value ?? "");
				// Each set rewrites the whole file at once, whereas Unity keeps changes in memory
				// until Save is called or the application quits.
				Write();
			}
		}

		static bool TryGet(string key, char kind, out string value)
		{
			lock (s_Lock)
			{
				KeyValuePair<char, string> kv;
				if (Values.TryGetValue(key ?? "", out kv) && kv.Key == kind) { value = kv.Value; return true; }
				value = null;
				return false;
			}
		}

		static void Write()
		{
			Directory.CreateDirectory(Engine.PersistentRoot);
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> kv in Values)
				sb.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			string v;
			int r;
			return TryGet(key, 'i', out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}

		public static float GetFloat(string key)
		{
			string v;
			float r;
			return TryGet(key, 'f', out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : 0f;
		}

		public static string GetString(string key)
		{
			string v;
			return TryGet(key, 's', out v) ? v : "";
		}

		public static bool HasKey(string key)
		{
			lock (s_Lock) return Values.ContainsKey(key ?? "");
		}

		public static void DeleteKey(string key)
		{
			lock (s_Lock)
			{
				if (Values.Remove(key ?? "")) Write();
			}
		}

		public static void Save()
		{
			lock (s_Lock) Write();
		}
	}
}
