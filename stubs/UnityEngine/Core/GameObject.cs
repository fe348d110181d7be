// Stands in for the Unity engine: GameObject (components, activation, tags, lookups).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		internal bool beingDestroyed;
		internal bool isPrefabAsset;
		bool activeValue = true;

		public GameObject(string name) : this(name, typeof(Transform), true) { }

		internal GameObject(string name, Type transformType, bool register)
		{
			this.name = name;
			transform = (Transform)CreateComponent(transformType);
			components.Add(transform);
			if (register) EngineLoop.gameObjects.Add(this);
		}

		public Transform transform { get; private set; }

		/// <summary>
		/// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
		/// other values.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws for a tag that is not defined
		/// in its tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// This stub only compares strings, so a tag that is not defined just gives false, while
		/// Unity also logs an error for it.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		/// <summary>False for a prefab asset and everything under it (see EngineLoop.CreatePrefab).</summary>
		internal bool inScene { get { return !transform.root.gameObject.isPrefabAsset; } }

		/// <summary>Active in the hierarchy of the scene: what the messages, coroutines and finds require.</summary>
		internal bool live { get { return inScene && activeInHierarchy; } }

		public bool activeSelf { get { return activeValue; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentValue)
				{
					if (!t.gameObject.activeValue) return false;
				}
				return true;
			}
		}

		/// <summary>Activates or deactivates the object; OnEnable/OnDisable run over it and its children.</summary>
		public void SetActive(bool value)
		{
			if (activeValue == value) return;
			activeValue = value;
			if (inScene) EngineLoop.RefreshHierarchy(this);
		}

		internal void SetActiveWithoutNotify(bool value) { activeValue = value; }

		internal Component CreateComponent(Type type)
		{
			GameObject previous = Component.constructingOwner;
			Component.constructingOwner = this;
			try
			{
				Component component = (Component)Activator.CreateInstance(type, true);
				component.owner = this;
				return component;
			}
			finally
			{
				Component.constructingOwner = previous;
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds a component; its Awake and then OnEnable run when the object is active.</summary>
		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType.IsInstanceOfType(transform)) return null;
				ReplaceTransform((Transform)CreateComponent(componentType));
				return transform;
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && !required.IsAbstract && GetComponent(required) == null) AddComponent(required);
				}
			}
			Component component = CreateComponent(componentType);
			components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				EngineLoop.behaviours.Add(behaviour);
				EngineLoop.Refresh(behaviour);
			}
			return component;
		}

		void ReplaceTransform(Transform replacement)
		{
			Transform old = transform;
			replacement.TakePlaceOf(old);
			components[components.IndexOf(old)] = replacement;
			transform = replacement;
			old.destroyed = true;
		}

		internal void RemoveComponent(Component component) { components.Remove(component); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (!component.destroyed && type.IsInstanceOfType(component)) return component;
			}
			return null;
		}

		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		/// <summary>Depth first over this object and its children; only active objects unless includeInactive.</summary>
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			foreach (GameObject go in transform.SelfAndDescendants())
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				Component found = go.GetComponent(type);
				if (found != null) return found;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> result = new List<Component>();
			foreach (GameObject go in transform.SelfAndDescendants())
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				result.AddRange(go.GetComponents(type));
			}
			return result.ToArray();
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		/// <summary>This object and then its parents; only active objects.</summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parentValue)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component found = t.gameObject.GetComponent(type);
				if (found != null) return found;
			}
			return null;
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		public T[] GetComponentsInParent<T>(bool includeInactive) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			List<Component> result = new List<Component>();
			for (Transform t = transform; t != null; t = t.parentValue)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				result.AddRange(t.gameObject.GetComponents(type));
			}
			return result.ToArray();
		}

		/// <summary>The first active GameObject with the tag, or null.</summary>
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		/// <summary>
		/// A tag that is not defined gives null here, and an empty array from
		/// FindGameObjectsWithTag, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineLoop.gameObjects)
			{
				if (!go.destroyed && go.tag == tag && go.live) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineLoop.gameObjects.Where(go => !go.destroyed && go.tag == tag && go.live).ToArray();
		}
	}
}
