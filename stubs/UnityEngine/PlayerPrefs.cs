// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): key/value store kept in memory and saved as playerprefs.json under EngineHost.PersistentDataPath (at Save and at the end of each frame).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		private static Dictionary<string, object> s_Values;
		private static bool s_Dirty;
		private static string s_LoadedFrom;

		private static string FilePath
		{
			get { return Path.Combine(EngineHost.PersistentDataPath, "playerprefs.json"); }
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null || s_LoadedFrom != FilePath)
				{
					Load();
				}
				return s_Values;
			}
		}

		private static void Load()
		{
			s_Values = new Dictionary<string, object>();
			s_LoadedFrom = FilePath;
			s_Dirty = false;
			if (!File.Exists(s_LoadedFrom))
			{
				return;
			}
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(s_LoadedFrom)))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					JsonElement v = p.Value.GetProperty("v");
					switch (p.Value.GetProperty("t").GetString())
					{
						case "int":
							s_Values[p.Name] = v.GetInt32();
							break;
						case "float":
							s_Values[p.Name] = v.GetSingle();
							break;
						default:
							s_Values[p.Name] = v.GetString();
							break;
					}
				}
			}
		}

		// Saves pending changes, then reads the file again (EngineHost.Reset).
		internal static void Reload()
		{
			Flush();
			s_Values = null;
		}

		internal static void Flush()
		{
			if (s_Dirty && s_Values != null)
			{
				Save();
			}
		}

		public static void Save()
		{
			Dictionary<string, object> values = Values;
			Dictionary<string, Dictionary<string, object>> file = new Dictionary<string, Dictionary<string, object>>();
			foreach (KeyValuePair<string, object> kv in values)
			{
				Dictionary<string, object> e = new Dictionary<string, object>();
				e["t"] = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				e["v"] = kv.Value;
				file[kv.Key] = e;
			}
			Directory.CreateDirectory(EngineHost.PersistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
			s_Dirty = false;
		}

		private static void Set(string key, object value)
		{
			Values[key] = value;
			s_Dirty = true;
		}

		private static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static int GetInt(string key)
		{
			return Get(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static float GetFloat(string key)
		{
			return Get(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static string GetString(string key)
		{
			return Get(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				s_Dirty = true;
			}
		}

		public static void DeleteAll()
		{
			Values.Clear();
			s_Dirty = true;
		}
	}
}
