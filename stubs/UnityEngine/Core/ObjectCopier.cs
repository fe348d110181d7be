// Stands in for the Unity engine: the copy made by Object.Instantiate. A GameObject is copied with its
// children and components; field values are copied (lists, arrays and [Serializable] classes deeply),
// references to objects inside the copied hierarchy point at the copies, other engine objects
// (assets such as ScriptableObjects) are shared. A UnityEvent keeps its persistent listeners, pointed at
// the copies of their targets inside the hierarchy. Other delegates, dictionaries and other values Unity
// cannot serialize are not copied: the copy keeps what its constructor gave.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Copies an engine object for Instantiate: a GameObject or component source first has its
	/// whole hierarchy rebuilt by CopyHierarchy, and each original-to-copy pair goes into one map
	/// keyed by reference. Only then are field values copied, so references into the hierarchy find
	/// copies that already exist. CopyValue and CopyObject read and fill the same map, so a shared
	/// or cyclic value is copied once. A given pose then places the root. Otherwise the source's
	/// world pose is restored, unless only a parent was given. RefreshHierarchy runs last, on the
	/// finished tree.
	/// </summary>
	static class ObjectCopier
	{
		/// <summary>The engine's own bases, whose state (owner, lifecycle, hierarchy) a copy does not take.</summary>
		static readonly HashSet<Type> EngineTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, bool usePose, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceObject = original as GameObject;
			if (sourceObject == null && original is Component component) sourceObject = component.gameObject;
			if (sourceObject == null)
			{
				Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				Object copy = (Object)CopyObject(original, map, typeof(Object));
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Transform sourceRoot = sourceObject.transform;
			GameObject rootCopy = CopyHierarchy(sourceRoot, copies);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(copies))
			{
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, typeof(Component), copies);
				if (pair.Key is RectTransform fromRect) CopyFields(fromRect, pair.Value, typeof(Transform), copies);
			}
			rootCopy.name = sourceObject.name + "(Clone)";

			Transform rootTransform = rootCopy.transform;
			if (parent != null) parent.AttachChild(rootTransform);
			if (usePose)
			{
				rootTransform.rotation = rotation;
				rootTransform.position = position;
			}
			else if (parent == null || worldSpace)
			{
				rootTransform.rotation = sourceRoot.rotation;
				rootTransform.position = sourceRoot.position;
			}

			EngineLoop.RefreshHierarchy(rootCopy);
			return (Object)copies[original];
		}

		static GameObject CopyHierarchy(Transform source, Dictionary<object, object> copies)
		{
			GameObject from = source.gameObject;
			GameObject to = new GameObject(from.name, source.GetType(), true);
			to.tag = from.tag;
			to.layer = from.layer;
			to.SetActiveWithoutNotify(from.activeSelf);
			to.transform.CopyLocalPose(source);
			copies[from] = to;
			copies[source] = to.transform;
			foreach (Component component in from.components)
			{
				if (component is Transform || component.destroyed) continue;
				Component copy = to.CreateComponent(component.GetType());
				if (component is Behaviour behaviour) ((Behaviour)copy).enabledValue = behaviour.enabledValue;
				to.components.Add(copy);
				if (copy is MonoBehaviour copiedBehaviour) EngineLoop.behaviours.Add(copiedBehaviour);
				copies[component] = copy;
			}
			foreach (Transform child in source.children)
			{
				if (child.gameObject.destroyed) continue;
				to.transform.AttachChild(CopyHierarchy(child, copies).transform);
			}
			return to;
		}

		/// <summary>Copies the fields declared below the given engine base type.</summary>
		static void CopyFields(object from, object to, Type stopAt, Dictionary<object, object> copies)
		{
			for (Type t = from.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
			{
				if (EngineTypes.Contains(t)) break;
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields are copied whether or not they carry [SerializeField], unlike
					// Unity, which copies only public fields and those marked [SerializeField];
					// readonly and [NonSerialized] fields are skipped, as in Unity.
					if (field.IsInitOnly || field.IsNotSerialized || !IsCopyable(field.FieldType)) continue;
					field.SetValue(to, CopyValue(field.GetValue(from), copies));
				}
			}
		}

		static bool IsCopyable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type.IsValueType) return true;
			if (typeof(Type).IsAssignableFrom(type) || typeof(Object).IsAssignableFrom(type)) return true;
			if (type.IsArray) return type.GetArrayRank() == 1 && IsCopyable(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsCopyable(type.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract) return false;
			string ns = type.Namespace ?? "";
			return type.IsClass && type.IsSerializable && !ns.StartsWith("System");
		}

		static object CopyValue(object value, Dictionary<object, object> copies)
		{
			if (value == null || value is string || value is Type || value.GetType().IsValueType) return value;
			if (value is Object engineObject)
			{
				return copies.TryGetValue(engineObject, out object copy) ? copy : engineObject;
			}
			if (copies.TryGetValue(value, out object done)) return done;
			if (value is Array array)
			{
				Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				copies[value] = arrayCopy;
				for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), copies), i);
				return arrayCopy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList listCopy = (IList)Activator.CreateInstance(value.GetType());
				copies[value] = listCopy;
				foreach (object item in list) listCopy.Add(CopyValue(item, copies));
				return listCopy;
			}
			return CopyObject(value, copies, typeof(object));
		}

		/// <summary>A new instance of the value's class (its constructor run when it has one) with the fields copied.</summary>
		static object CopyObject(object value, Dictionary<object, object> copies, Type stopAt)
		{
			Type type = value.GetType();
			object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
			copies[value] = copy;
			CopyFields(value, copy, stopAt, copies);
			if (value is Events.UnityEventBase unityEvent)
				unityEvent.CopyPersistentListeners((Events.UnityEventBase)copy, target => target is Object engineObject && copies.TryGetValue(engineObject, out object copyOfTarget) ? copyOfTarget : target);
			return copy;
		}
	}
}
