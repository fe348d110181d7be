// Stands in for the Unity engine: UnityEngine.Object, the base of every engine object
// (name, the "destroyed equals null" comparison, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId;
		readonly int instanceId = ++nextInstanceId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return instanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override int GetHashCode() { return instanceId; }

		public override bool Equals(object other)
		{
			if (other is Object o) return this == o;
			return other == null && destroyed;
		}

		static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		/// <summary>A destroyed object compares equal to null, as in Unity.</summary>
		public static bool operator ==(Object x, Object y)
		{
			bool aliveX = IsAlive(x), aliveY = IsAlive(y);
			if (!aliveX && !aliveY) return true;
			if (!aliveX || !aliveY) return false;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return IsAlive(exists); }

		/// <summary>Destroys the object at the end of the current frame.</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>Destroys the object at the end of the first frame t seconds (scaled time) from now.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj)) return;
			EngineLoop.ScheduleDestroy(obj, t);
		}

		/// <summary>Keeps a root GameObject (or the one holding a component) through scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component component) go = component.gameObject;
			if (!IsAlive(go)) return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.keptOnLoad = true;
		}

		public static Object Instantiate(Object original) { return ObjectCopier.Instantiate(original, null, false, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Transform parent) { return ObjectCopier.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return ObjectCopier.Instantiate(original, null, true, true, position, rotation); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] found = FindObjectsOfType(typeof(T));
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++) result[i] = (T)found[i];
			return result;
		}

		/// <summary>Every GameObject or component of the type on an active GameObject, in creation order.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in EngineLoop.gameObjects)
			{
				if (go.destroyed || !go.live) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (Component component in go.components)
				{
					if (type.IsInstanceOfType(component)) result.Add(component);
				}
			}
			return result.ToArray();
		}
	}
}
