// Stands in for the Unity engine: saved preferences, kept in a JSON file in persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Int and string preferences by key, written to PlayerPrefs.json on each change.
	/// </summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store s_store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Prefs
		{
			get
			{
				if (s_store == null)
					s_store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return s_store;
			}
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}

		static void Remove(string key)
		{
			Prefs.ints.Remove(key);
			Prefs.strings.Remove(key);
		}

		/// <summary>
		/// Every Set call here, and every delete, writes the whole file at once, while Unity keeps
		/// changes in memory until Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); Prefs.ints[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Prefs.strings[key] = value; Save(); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static string GetString(string key) { return GetString(key, string.Empty); }

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return Prefs.ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Prefs.strings.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Prefs.ints.ContainsKey(key) || Prefs.strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			s_store = new Store();
			Save();
		}

		internal static void Reset()
		{
			s_store = null;
		}
	}
}
