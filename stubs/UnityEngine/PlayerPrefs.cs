// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in PlayerPrefs.json in the persistent data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	// Each value is stored with its kind: { "key": { "int": 1 } }, { "float": 0.5 } or { "string": "x" }.
	public static class PlayerPrefs
	{
		static string file;
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> Prefs
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (prefs != null && path == file) return prefs;
				file = path;
				prefs = new Dictionary<string, object>();
				if (File.Exists(path))
					foreach (KeyValuePair<string, JsonNode> p in JsonNode.Parse(File.ReadAllText(path)).AsObject())
						foreach (KeyValuePair<string, JsonNode> v in p.Value.AsObject())
							prefs[p.Key] = v.Key == "int" ? v.Value.GetValue<int>() : v.Key == "float" ? v.Value.GetValue<float>() : v.Value.GetValue<string>();
				return prefs;
			}
		}
		static void Set(string key, object value)
		{
			Prefs[key] = value;
			// Writes the whole file on every set, whereas Unity keeps changes in memory until
			// PlayerPrefs.Save or quitting.
			Write();
		}
		static void Write()
		{
			var root = new JsonObject();
			foreach (KeyValuePair<string, object> p in Prefs)
				root[p.Key] = p.Value switch
				{
					int i => new JsonObject { ["int"] = i },
					float f => new JsonObject { ["float"] = f },
					_ => new JsonObject { ["string"] = (string)p.Value }
				};
			File.WriteAllText(file, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue) => Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
	}
}
