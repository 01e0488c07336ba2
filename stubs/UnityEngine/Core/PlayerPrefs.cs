// Stand-in for UnityEngine's PlayerPrefs (engine core): typed key/values kept in memory, written to persistentDataPath by Save() and at quit.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// key -> [type ("i", "f" or "s"), value]
		static Dictionary<string, string[]> _prefs = Read();

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		static Dictionary<string, string[]> Read() =>
			File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();

		/// <summary>Host side (through Engine.Reset): forgets unsaved changes and reads the file again.</summary>
		internal static void Load() => _prefs = Read();

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(_prefs));
		}

		static string Get(string key, string type) => _prefs.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null;

		public static int GetInt(string key, int defaultValue = 0) => Get(key, "i") is string v ? int.Parse(v, Inv) : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, "f") is string v ? float.Parse(v, Inv) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;
		public static void SetInt(string key, int value) => _prefs[key] = new[] { "i", value.ToString(Inv) };
		public static void SetFloat(string key, float value) => _prefs[key] = new[] { "f", value.ToString("R", Inv) };
		public static void SetString(string key, string value) => _prefs[key] = new[] { "s", value };
		public static bool HasKey(string key) => _prefs.ContainsKey(key);
		public static void DeleteKey(string key) => _prefs.Remove(key);
		public static void DeleteAll() => _prefs.Clear();
	}
}
