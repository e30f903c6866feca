// Stands in for UnityEngine.PlayerPrefs, Application and RuntimePlatform. PlayerPrefs are kept in
// memory and written through to playerprefs.txt under persistentDataPath (one "kind key value"
// line each, tab separated, escaped), read back on first use. persistentDataPath is the folder
// named by PERSISTENT_DATA_PATH, else save/ beside the program. The device is an Android phone.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string file;

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values().TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values().TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static bool HasKey(string key)
		{
			return Values().ContainsKey(key);
		}

		// Drops the cache: the next use reads the file under the current persistentDataPath.
		internal static void Forget()
		{
			values = null;
		}

		static void Set(string key, object value)
		{
			if (Values().TryGetValue(key, out object old) && old.Equals(value))
				return;
			values[key] = value;
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> p in values)
				text.Append(p.Value is int ? "i\t" : "s\t").Append(Escape(p.Key)).Append('\t').Append(Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture))).Append('\n');
			File.WriteAllText(file, text.ToString());
		}

		static Dictionary<string, object> Values()
		{
			if (values != null)
				return values;
			values = new Dictionary<string, object>();
			file = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file))
				{
					string[] parts = line.Split('\t');
					if (parts.Length != 3)
						continue;
					string value = Unescape(parts[2]);
					if (parts[0] == "i")
						values[Unescape(parts[1])] = int.Parse(value, CultureInfo.InvariantCulture);
					else
						values[Unescape(parts[1])] = value;
				}
			return values;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				b.Append(c);
			}
			return b.ToString();
		}
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Application
	{
		// The last address OpenURL was given (for tests).
		public static string LastOpenedUrl;

		public static bool isEditor
		{
			get { return false; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool runInBackground { get; set; }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(AppContext.BaseDirectory, "save");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// No browser: records and logs the address.
		public static void OpenURL(string url)
		{
			LastOpenedUrl = url;
			Debug.Log("OpenURL: " + url);
		}
	}
}
