// Stands in for the Unity engine: Resources.Load, over the game's JSON data assets.
// Resources.Load("<path>") reads "<path>.json" from a Resources folder beside the running program
// (AppContext.BaseDirectory) or beside the Game assembly. Its "$type" names the asset's class (a
// ScriptableObject, found by full or short name in the loaded assemblies); its other keys are the
// asset's fields, as JsonUtility writes them, except that a string may stand for a serializable
// class built from one string (a ClassTypeReference is written as its class name), and except
// references to other engine objects:
// - a ScriptableObject field (or list/array of them) holds the other asset's path, loaded the same
//   way; one path always gives the same instance, and a missing asset gives null;
// - a Sprite, Texture, Material, AudioClip, GameObject, Transform or other component field holds a
//   name and gets a blank placeholder of that type with that name (the last part of the path).
// A placeholder sprite is 100x100 pixels of a blank texture of the same name, pivot
// in the centre, 100 pixels per unit; a clip lasts one second; a material uses "Sprites/Default".
// A GameObject or component placeholder is a prefab: an active GameObject that is not in the scene
// (no Awake, no Update, not found, never destroyed by a scene load or a reset) holding the asked
// component (and those it requires); Instantiate copies it into the scene as usual.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<Tuple<Type, string>, Object> placeholders = new Dictionary<Tuple<Type, string>, Object>();
		static readonly UnitySerializer.ReadMode readMode = new UnitySerializer.ReadMode { references = ReadReference, stringConstructed = true };

		public static Object Load(string path)
		{
			Object asset;
			if (assets.TryGetValue(path, out asset) && asset != null)
				return asset;
			string file = FindFile(path + ".json");
			if (file == null)
				return null;
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
			{
				JsonElement root = document.RootElement;
				JsonElement typeName;
				Type type = root.TryGetProperty("$type", out typeName) ? FindType(typeName.GetString()) : null;
				if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
				{
					Debug.LogError("Resources: " + file + " does not name a ScriptableObject class in \"$type\".");
					return null;
				}
				ScriptableObject instance = ScriptableObject.CreateInstance(type);
				instance.name = AssetName(path);
				// Cached before its fields are read, so assets that refer to each other get this instance.
				assets[path] = instance;
				UnitySerializer.ReadFields(instance, root, 0, readMode);
				return instance;
			}
		}

		// The file under Resources/ beside the running program or the Game assembly; null if neither has it.
		internal static string FindFile(string relativePath)
		{
			var folders = new List<string> { AppContext.BaseDirectory };
			Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game");
			if (game != null && !string.IsNullOrEmpty(game.Location))
				folders.Add(Path.GetDirectoryName(game.Location));
			foreach (string folder in folders)
			{
				string file = Path.Combine(folder, "Resources", relativePath);
				if (File.Exists(file))
					return file;
			}
			return null;
		}

		static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			Type found = SearchType(name);
			if (found == null)
			{
				try { Assembly.Load(new AssemblyName("Game")); }
				catch (Exception) { }
				found = SearchType(name);
			}
			return found;
		}

		static Type SearchType(string name)
		{
			Type byShortName = null;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type type in types)
				{
					if (type.FullName == name)
						return type;
					if (byShortName == null && type.Name == name)
						byShortName = type;
				}
			}
			return byShortName;
		}

		static string AssetName(string path)
		{
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}

		// A field's reference: a path or a name as a string; null or "" for none.
		static bool ReadReference(Type type, JsonElement element, out Object value)
		{
			value = null;
			if (element.ValueKind == JsonValueKind.Null)
				return true;
			if (element.ValueKind != JsonValueKind.String)
				return false;
			string path = element.GetString();
			if (path.Length == 0)
				return true;
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				value = Load(path);
				if (value == null)
					Debug.LogWarning("Resources: no asset at \"" + path + "\".");
				else if (!type.IsInstanceOfType(value))
					value = null;
				return true;
			}
			if (HasPlaceholder(type))
				value = Placeholder(type, path);
			return true;
		}

		static bool HasPlaceholder(Type type)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type))
				return false;
			if (type == typeof(GameObject) || type == typeof(Sprite) || type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(Material) || type == typeof(AudioClip)
				|| (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract))
				return true;
			return typeof(Object).IsAssignableFrom(type) && !type.IsAbstract
				&& type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static Object Placeholder(Type type, string path)
		{
			if (type == typeof(GameObject))
				return Prefab(path);
			if (typeof(Component).IsAssignableFrom(type))
				return PrefabComponent(Prefab(path), type);
			if (type == typeof(Texture))
				type = typeof(Texture2D);
			var key = Tuple.Create(type, path);
			Object placeholder;
			if (placeholders.TryGetValue(key, out placeholder) && placeholder != null)
				return placeholder;
			if (type == typeof(Sprite))
				placeholder = Sprite.Create((Texture2D)Placeholder(typeof(Texture2D), path), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), 100f);
			else if (type == typeof(Texture2D))
				placeholder = new Texture2D(100, 100);
			else if (type == typeof(Material))
				placeholder = new Material(Shader.Find("Sprites/Default"));
			else if (type == typeof(AudioClip))
				placeholder = AudioClip.Create(AssetName(path), 44100, 1, 44100, false);
			else
				placeholder = (Object)Activator.CreateInstance(type, true);
			placeholder.name = AssetName(path);
			placeholders[key] = placeholder;
			return placeholder;
		}

		// The prefab of that name: an active GameObject outside the scene.
		static GameObject Prefab(string path)
		{
			GameObject prefab;
			if (!prefabs.TryGetValue(path, out prefab) || prefab == null)
			{
				prefab = new GameObject(AssetName(path), typeof(Transform), false);
				prefabs[path] = prefab;
			}
			return prefab;
		}

		// The prefab's component of that type, added (after the ones it requires) when missing. It is
		// not handed to the frame loop, so it gets no messages until a copy is instantiated.
		static Component PrefabComponent(GameObject prefab, Type type)
		{
			Component component = prefab.GetComponent(type);
			if (component != null)
				return component;
			if (typeof(Transform).IsAssignableFrom(type))
				return prefab.AddComponent(type);
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && !required.IsAbstract)
						PrefabComponent(prefab, required);
				}
			}
			component = prefab.CreateComponent(type);
			prefab.components.Add(component);
			return component;
		}
	}
}
