// Stands in for PreviewLabs.PlayerPrefs, the saved-data plug-in: values kept in memory, written by
// Flush to a file in Application.persistentDataPath and read back from it on first use.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		// A fresh start of the host forgets what is in memory, so the next use reads the file again.
		static PlayerPrefs() { EngineHost.OnReset += () => values = null; }

		static string FilePath { get { return Path.Combine(Application.persistentDataPath ?? "", "PlayerPrefs.txt"); } }

		// One line per key: type letter (i, f, b, s), key and value, tab-separated and escaped.
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return values;
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] f = line.Split('\t');
					if (f.Length != 3) continue;
					string key = Uri.UnescapeDataString(f[1]), v = Uri.UnescapeDataString(f[2]);
					switch (f[0])
					{
						case "i": values[key] = int.Parse(v); break;
						case "f": values[key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); break;
						case "b": values[key] = v == "1"; break;
						default: values[key] = v; break;
					}
				}
				return values;
			}
		}

		public static void Flush()
		{
			var lines = new List<string>();
			foreach (var kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : kv.Value is bool ? "b" : "s";
				string v = kv.Value is bool b ? (b ? "1" : "0")
					: kv.Value is float x ? x.ToString("R", System.Globalization.CultureInfo.InvariantCulture)
					: kv.Value.ToString();
				lines.Add(type + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(v));
			}
			File.WriteAllLines(FilePath, lines);
		}

		static T Get<T>(string key, T defaultValue)
		{
			return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static bool GetBool(string key, bool defaultValue = false) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetBool(string key, bool value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
	}
}
