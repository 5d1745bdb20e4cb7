// Stand-in for UnityEngine.PlayerPrefs: an int/float/string store kept in memory, saved by Save() to a JSON file under
// Application.persistentDataPath and read back lazily (the cache is dropped by StandIn.Engine.Reset, as on a new run).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return prefs;
				using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
					foreach (var p in doc.RootElement.EnumerateObject())
					{
						var v = p.Value;
						if (v.ValueKind == JsonValueKind.String) prefs[p.Name] = v.GetString();
						else if (v.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) >= 0) prefs[p.Name] = v.GetSingle();
						else prefs[p.Name] = v.GetInt32();
					}
				return prefs;
			}
		}

		static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void SetFloat(string key, float value) => Prefs[key] = value;
		public static void SetString(string key, string value) => Prefs[key] = value ?? "";
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) => Prefs.Remove(key);

		/// <summary>
		/// Only Save writes the file, unlike Unity, which also saves preferences when the
		/// application quits; values set after the last Save are lost once StandInReset drops the
		/// cache.
		/// </summary>
		public static void Save()
		{
			var sb = new StringBuilder("{");
			foreach (var p in Prefs)
			{
				if (sb.Length > 1) sb.Append(',');
				sb.Append('\n').Append(JsonSerializer.Serialize(p.Key)).Append(": ");
				if (p.Value is float f)
				{
					var s = f.ToString("R", CultureInfo.InvariantCulture);
					sb.Append(s.IndexOfAny(new[] { '.', 'E' }) >= 0 ? s : s + ".0");
				}
				else sb.Append(p.Value is string str ? JsonSerializer.Serialize(str) : ((int)p.Value).ToString(CultureInfo.InvariantCulture));
			}
			File.WriteAllText(FilePath, sb.Append("\n}\n").ToString());
		}

		internal static void StandInReset() => prefs = null;
	}
}
