// Stand-in for the Unity engine: PlayerPrefs (kept in a JSON file under persistentDataPath),
// Application and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.json";
		static Dictionary<string, object> values;
		static string loadedFrom;

		class Stored
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		// Read lazily from the current persistentDataPath, again whenever that folder changes.
		static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, FileName);
				if (file != loadedFrom)
				{
					loadedFrom = file;
					values = new Dictionary<string, object>();
					if (File.Exists(file))
					{
						Stored stored = JsonSerializer.Deserialize<Stored>(File.ReadAllText(file), options);
						foreach (var p in stored.ints) values[p.Key] = p.Value;
						foreach (var p in stored.floats) values[p.Key] = p.Value;
						foreach (var p in stored.strings) values[p.Key] = p.Value;
					}
				}
				return values;
			}
		}

		internal static void Reload() { loadedFrom = null; }

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Every change is written to the file at once, whereas Unity keeps changes in memory
			// until Save is called or the application quits.
			Save();
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			Dictionary<string, object> all = Values;
			Stored stored = new Stored
			{
				ints = all.Where(p => p.Value is int).ToDictionary(p => p.Key, p => (int)p.Value),
				floats = all.Where(p => p.Value is float).ToDictionary(p => p.Key, p => (float)p.Value),
				strings = all.Where(p => p.Value is string).ToDictionary(p => p.Key, p => (string)p.Value)
			};
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(stored, options));
		}
	}

	public static class Application
	{
		// The UNITY_PERSISTENT_DATA_PATH setting, read on each access; the folder is made when missing.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RacingGame");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	public static class Debug
	{
		// False only when the UNITY_DEBUG_BUILD setting is "false"; read on each access.
		public static bool isDebugBuild
		{
			// Unity takes this from the build settings, not from the environment.
			get { return !string.Equals(Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD"), "false", StringComparison.OrdinalIgnoreCase); }
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		/// <summary>
		/// Internal here, public in Unity.
		/// </summary>
		internal static void LogException(Exception exception) { Write("Exception: ", exception); }

		static void Write(string prefix, object message)
		{
			Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}
	}
}
