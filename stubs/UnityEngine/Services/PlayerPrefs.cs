// Stand-in for the engine's PlayerPrefs (UnityEngine): typed key/value settings kept in <data folder>/PlayerPrefs.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// Loaded on first use; every change is written straight back to the file.
		private static Dictionary<string, object> prefs;

		private static string FilePath { get { return Path.Combine(Application.DataFolder, "PlayerPrefs.txt"); } }

		private static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null) prefs = Read();
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Prefs.Remove(key)) Write();
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Write();
		}

		/// <summary>
		/// Save only rewrites what the file already holds, since every Set and Delete has written
		/// it already; in Unity, Save is what flushes changes to disk.
		/// </summary>
		public static void Save() { Write(); }

		// Forgets the cached values; the file is read again on next use.
		internal static void Reset() { prefs = null; }

		private static void Set(string key, object value)
		{
			Prefs[key] = value;
			Write();
		}

		private static Dictionary<string, object> Read()
		{
			var result = new Dictionary<string, object>();
			string path = FilePath;
			if (!File.Exists(path)) return result;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]);
				switch (parts[0])
				{
					case "i":
						int i;
						if (int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) result[key] = i;
						break;
					case "f":
						float f;
						if (float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out f)) result[key] = f;
						break;
					case "s":
						result[key] = Unescape(parts[2]);
						break;
				}
			}
			return result;
		}

		private static void Write()
		{
			var sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Prefs)
			{
				if (kv.Value is int) sb.Append("i\t").Append(Escape(kv.Key)).Append('\t').Append(((int)kv.Value).ToString(CultureInfo.InvariantCulture));
				else if (kv.Value is float) sb.Append("f\t").Append(Escape(kv.Key)).Append('\t').Append(((float)kv.Value).ToString("R", CultureInfo.InvariantCulture));
				else sb.Append("s\t").Append(Escape(kv.Key)).Append('\t').Append(Escape((string)kv.Value));
				sb.Append('\n');
			}
			string path = FilePath;
			string temp = path + ".tmp";
			File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
			File.Move(temp, path, true);
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0) return s;
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
