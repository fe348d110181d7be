// Stands in for MonsterLove.StateMachine (StateMachine<T>). Working replacement written from the
// game's calls: Initialize(component) finds the component's <State>_Enter, <State>_Update and
// <State>_Exit methods by name (private ones too); ChangeState runs the old state's Exit, then the new
// state's Enter (an Enter or Exit returning IEnumerator runs as a coroutine on the component); the
// current state's _Update runs every frame from a small hidden component added to the same GameObject.
// Changing to the state already current does nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine
{
	public class StateMachine<T> where T : struct, Enum
	{
		private class StateMethods
		{
			public T state;
			public Delegate enter;
			public Delegate update;
			public Delegate exit;
		}

		private readonly MonoBehaviour _component;
		private readonly Dictionary<T, StateMethods> _states = new Dictionary<T, StateMethods>();
		private StateMethods _current;
		private StateMethods _last;
		private Coroutine _enterRoutine;

		/// <summary>The state now running; the enum's default value before the first ChangeState.</summary>
		public T State
		{
			get { return _current != null ? _current.state : default(T); }
		}

		/// <summary>The state left by the last ChangeState; the enum's default value until then.</summary>
		public T LastState
		{
			get { return _last != null ? _last.state : default(T); }
		}

		private StateMachine(MonoBehaviour component)
		{
			_component = component;
			foreach (T state in (T[])Enum.GetValues(typeof(T)))
			{
				StateMethods methods = new StateMethods { state = state };
				methods.enter = FindMethod(component, state + "_Enter");
				methods.update = FindMethod(component, state + "_Update");
				methods.exit = FindMethod(component, state + "_Exit");
				_states[state] = methods;
			}
		}

		public static StateMachine<T> Initialize(MonoBehaviour component)
		{
			StateMachine<T> machine = new StateMachine<T>(component);
			StateMachineRunner runner = component.GetComponent<StateMachineRunner>();
			if (runner == null)
			{
				runner = component.gameObject.AddComponent<StateMachineRunner>();
			}
			runner.Add(machine.Update);
			return machine;
		}

		public void ChangeState(T newState)
		{
			StateMethods next = _states[newState];
			if (next == _current)
			{
				return;
			}
			if (_enterRoutine != null)
			{
				_component.StopCoroutine(_enterRoutine);
				_enterRoutine = null;
			}
			if (_current != null)
			{
				Run(_current.exit);
			}
			_last = _current;
			_current = next;
			_enterRoutine = Run(_current.enter);
		}

		private void Update()
		{
			if (_current != null && _current.update != null)
			{
				((Action)_current.update)();
			}
		}

		private Coroutine Run(Delegate method)
		{
			if (method is Func<IEnumerator> routine)
			{
				return _component.StartCoroutine(routine());
			}
			if (method != null)
			{
				((Action)method)();
			}
			return null;
		}

		/// <summary>The named method of the component or one of its base classes, as a delegate.</summary>
		private static Delegate FindMethod(MonoBehaviour component, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(name, flags, null, Type.EmptyTypes, null);
				if (method == null)
				{
					continue;
				}
				if (method.ReturnType == typeof(IEnumerator))
				{
					return Delegate.CreateDelegate(typeof(Func<IEnumerator>), component, method);
				}
				if (method.ReturnType == typeof(void))
				{
					return Delegate.CreateDelegate(typeof(Action), component, method);
				}
			}
			return null;
		}
	}

	/// <summary>
	/// The hidden component that runs the _Update methods of the state machines made on its GameObject,
	/// every frame.
	/// </summary>
	public class StateMachineRunner : MonoBehaviour
	{
		[NonSerialized]
		private readonly List<Action> _updates = new List<Action>();

		internal void Add(Action update)
		{
			_updates.Add(update);
		}

		void Update()
		{
			foreach (Action update in _updates.ToArray())
			{
				update();
			}
		}
	}
}
