// Stands in for the Unity engine: PlayerPrefs. Keys hold an int or a string; they are
// kept in PlayerPrefs.json under Application.persistentDataPath, written at each change, so they
// survive a restart of the program or of the frame loop. The file is read again after
// EngineLoop.Reset and whenever persistentDataPath points elsewhere.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string storePath;

		static PlayerPrefs()
		{
			EngineLoop.Resetting += () => store = null;
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Current
		{
			get
			{
				string path = FilePath;
				if (store == null || storePath != path)
				{
					storePath = path;
					store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
				}
				return store;
			}
		}

		// Removes the key from every kind, so it holds only the kind set last.
		static Store Clear(string key)
		{
			Store s = Current;
			s.ints.Remove(key);
			s.strings.Remove(key);
			return s;
		}

		public static void SetInt(string key, int value) { Clear(key).ints[key] = value; Save(); }
		public static void SetString(string key, string value) { Clear(key).strings[key] = value; Save(); }

		// A key that is missing, or holds another kind of value, gives the default.
		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Current.ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Current.strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void DeleteAll()
		{
			Store s = Current;
			s.ints.Clear();
			s.strings.Clear();
			Save();
		}

		public static void Save()
		{
			Store s = Current;
			Directory.CreateDirectory(Path.GetDirectoryName(storePath));
			File.WriteAllText(storePath, JsonSerializer.Serialize(s, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
