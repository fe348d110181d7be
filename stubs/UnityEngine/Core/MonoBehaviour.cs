// Stands in for the Unity engine: MonoBehaviour (script messages found by name, coroutines).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awakened;
		internal bool onEnableCalled;
		internal bool started;

		/// <summary>Runs the routine up to its first yield now, then with the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		/// <summary>Starts the IEnumerator method of that name (any visibility) as a coroutine.</summary>
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		/// <summary>Given a value, only a method taking one parameter is started, as in Unity.</summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = value == null ? FindMethod(methodName, 0) ?? FindMethod(methodName, 1) : FindMethod(methodName, 1);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!gameObject.live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			object[] arguments = method.GetParameters().Length == 0 ? new object[0] : new[] { value };
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)method.Invoke(this, arguments);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			return StartCoroutine(routine, methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!gameObject.live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine, methodName);
			EngineLoop.coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		/// <summary>Stops the coroutine running this very enumerator (a fresh one stops nothing).</summary>
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in EngineLoop.coroutines.ToArray())
			{
				if (c.owner == this && ReferenceEquals(c.routine, routine)) c.Stop();
			}
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this) routine.Stop();
		}

		/// <summary>Stops the coroutines started on this behaviour by that method name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in EngineLoop.coroutines.ToArray())
			{
				if (c.owner == this && c.methodName == methodName) c.Stop();
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineLoop.coroutines.ToArray())
			{
				if (c.owner == this) c.Stop();
			}
		}

		MethodInfo FindMethod(string methodName, int parameterCount)
		{
			for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == methodName && m.GetParameters().Length == parameterCount) return m;
				}
			}
			return null;
		}
	}
}
