// Stands in for the Unity engine: UnityEngine.Events (UnityEvent, UnityEvent<T0> and <T0, T1>, UnityAction).
// Listeners added at run time are kept in order and invoked by Invoke, after the persistent
// (inspector-set) ones, which a scene builder adds with UnityEditor.Events.UnityEventTools. A copy made by
// Instantiate keeps the persistent listeners only, each pointed at the copy of its target.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		readonly List<Delegate> listeners = new List<Delegate>();
		readonly List<Delegate> persistentListeners = new List<Delegate>();

		internal void AddPersistentDelegate(Delegate call)
		{
			if (call != null)
				persistentListeners.Add(call);
		}

		protected void AddDelegate(Delegate call)
		{
			if (call != null)
				listeners.Add(call);
		}

		protected void RemoveDelegate(Delegate call)
		{
			int index = listeners.FindIndex(d => d.Equals(call));
			if (index >= 0)
				listeners.RemoveAt(index);
		}

		// Invokes a copy of the list, so listeners may add or remove listeners while it runs.
		protected void InvokeAll(Action<Delegate> invoke)
		{
			foreach (Delegate call in persistentListeners.ToArray())
				invoke(call);
			foreach (Delegate call in listeners.ToArray())
				invoke(call);
		}

		internal void CopyPersistentListeners(UnityEventBase to, Func<object, object> copyOf)
		{
			foreach (Delegate call in persistentListeners)
				to.persistentListeners.Add(call.Target == null ? call : Delegate.CreateDelegate(call.GetType(), copyOf(call.Target), call.Method));
		}

		public int GetPersistentEventCount() { return persistentListeners.Count; }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddDelegate(call); }
		public void RemoveListener(UnityAction call) { RemoveDelegate(call); }
		public void Invoke() { InvokeAll(d => ((UnityAction)d)()); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }
		public void Invoke(T0 arg0) { InvokeAll(d => ((UnityAction<T0>)d)(arg0)); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }
		public void Invoke(T0 arg0, T1 arg1) { InvokeAll(d => ((UnityAction<T0, T1>)d)(arg0, arg1)); }
	}
}
