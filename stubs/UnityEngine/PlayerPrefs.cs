// Stand-in for Unity 4's UnityEngine.PlayerPrefs (Unity cannot run here): a key/value store kept in a text file the host names.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>Saved settings: int, float and string values by key, written on Save and on quit.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> m_values = new Dictionary<string, object>();

		#region Get and set
		public static void SetInt(string key, int value) { m_values[key] = value; }
		public static void SetFloat(string key, float value) { m_values[key] = value; }
		public static void SetString(string key, string value) { m_values[key] = value; }

		public static int GetInt(string key, int defaultValue) { object v; return m_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key, float defaultValue) { object v; return m_values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key, string defaultValue) { object v; return m_values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }

		public static bool HasKey(string key) { return m_values.ContainsKey(key); }
		#endregion

		#region File
		/// <summary>Writes the store to Player.PrefsFile: one "type&lt;tab&gt;key&lt;tab&gt;value" line per key (i, f or s).</summary>
		public static void Save()
		{
			string file = Player.PrefsFile;
			if (string.IsNullOrEmpty(file)) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in m_values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : kv.Value.ToString();
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(file, sb.ToString());
		}

		/// <summary>Replaces the store with the file's content (a missing file gives an empty store).</summary>
		internal static void Load(string file)
		{
			m_values.Clear();
			if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				string key = Unescape(f[1]), value = Unescape(f[2]);
				if (f[0] == "i") m_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (f[0] == "f") m_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else m_values[key] = value;
			}
		}

		internal static void Clear() { m_values.Clear(); }

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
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
		#endregion
	}
}
