// Stands in for the Unity engine: Component (a part of a GameObject) and Behaviour (one that can be enabled).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic] internal static GameObject constructingOwner;
		internal GameObject owner;
		internal bool destroying;

		protected Component() { owner = constructingOwner; }

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner.transform; } }

		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		/// <summary>
		/// Only the overload that takes includeInactive exists in this stub; Unity also has
		/// GetComponentInChildren&lt;T&gt;() with no argument.
		/// </summary>
		public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>() { return owner.GetComponentsInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		/// <summary>Enabling or disabling runs OnEnable/OnDisable when the GameObject is active.</summary>
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (this is MonoBehaviour behaviour) EngineLoop.Refresh(behaviour);
			}
		}

		public bool isActiveAndEnabled { get { return enabledValue && !destroyed && owner.live; } }
	}
}
