// Stands in for the Unity engine's player loop. The real engine has no such class: the host and the
// tests drive the frames with it. It also keeps the engine's lists of objects, coroutines and pending work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>Fires every frame after Update and the coroutines, before LateUpdate.</summary>
		public static event Action Ticked;

		/// <summary>Fires at the end of Reset, once every object is gone and time is back at zero.</summary>
		public static event Action Resetting;

		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		static readonly List<string> pendingLoads = new List<string>();

		const float RunFrameLength = 1f / 30f;
		const double TimeTolerance = 1E-05;

		/// <summary>Runs one frame of the given unscaled length: Start, FixedUpdate, Update, coroutines,
		/// Ticked, LateUpdate, then the end of the frame (WaitForEndOfFrame, Destroy, scene loads).</summary>
		public static void Step(float deltaSeconds)
		{
			if (deltaSeconds < 0f) throw new ArgumentOutOfRangeException(nameof(deltaSeconds));
			Time.frame++;
			Time.frameUnscaledDeltaTime = deltaSeconds;
			Time.frameDeltaTime = deltaSeconds * Time.timeScale;
			Time.scaledTime += Time.frameDeltaTime;
			Time.unscaledTimeValue += deltaSeconds;

			RunStarts();
			RunFixedUpdates();
			Send(Message.Update);
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.Ready) coroutine.Advance();
			}
			try
			{
				Ticked?.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			Send(Message.LateUpdate);
			EndOfFrame();
		}

		/// <summary>Runs frames of 1/30 s until the given unscaled time has passed.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / RunFrameLength - 1E-04);
			for (int i = 0; i < frames; i++) Step(RunFrameLength);
		}

		/// <summary>Destroys every object (DontDestroyOnLoad ones too), stops all pending work, puts time,
		/// time scale and the scene back to the start, then fires Resetting.</summary>
		public static void Reset()
		{
			foreach (GameObject root in Roots()) DestroyNow(root);
			foreach (Coroutine coroutine in coroutines.ToArray()) coroutine.Stop();
			gameObjects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			pendingLoads.Clear();
			Time.Reset();
			SceneManager.SetActiveScene("");
			Application.Reset();
			Resetting?.Invoke();
		}

		/// <summary>Sends OnApplicationPause(paused) to the behaviours of the active objects, as the engine does
		/// when the app goes to the background (true) or comes back (false).</summary>
		public static void SetApplicationPaused(bool paused)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (behaviour.destroyed || !behaviour.awakened || !behaviour.gameObject.live) continue;
				for (Type t = behaviour.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo method = t.GetMethod("OnApplicationPause", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(bool) }, null);
					if (method == null) continue;
					try
					{
						method.Invoke(behaviour, new object[] { paused });
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException);
					}
					break;
				}
			}
		}

		/// <summary>A GameObject that is a prefab asset rather than a scene object, as a data asset's prefab
		/// is: its scripts never run, finds do not see it, scene loads and Reset leave it, and
		/// Instantiate copies it into the scene. Children put under it leave the scene with it.</summary>
		public static GameObject CreatePrefab(string name, params Type[] components)
		{
			GameObject prefab = new GameObject(name, components.Any(t => typeof(RectTransform).IsAssignableFrom(t)) ? typeof(RectTransform) : typeof(Transform), false);
			prefab.isPrefabAsset = true;
			foreach (Type type in components)
			{
				if (!typeof(Transform).IsAssignableFrom(type)) prefab.AddComponent(type);
			}
			return prefab;
		}

		internal static List<GameObject> Roots()
		{
			return gameObjects.Where(go => !go.destroyed && go.transform.parentValue == null && !go.isPrefabAsset).ToList();
		}

		internal static void MoveRoot(GameObject go, int index)
		{
			List<GameObject> roots = Roots();
			roots.Remove(go);
			index = Mathf.Clamp(index, 0, roots.Count);
			gameObjects.Remove(go);
			gameObjects.Insert(index < roots.Count ? gameObjects.IndexOf(roots[index]) : gameObjects.Count, go);
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour behaviour in behaviours.ToArray())
				{
					if (behaviour.started || behaviour.destroyed || !behaviour.onEnableCalled) continue;
					behaviour.started = true;
					any = true;
					Call(behaviour, Message.Start);
				}
			}
		}

		static void RunFixedUpdates()
		{
			if (Time.fixedDeltaTime <= 0f) return;
			while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.scaledTime + TimeTolerance)
			{
				Time.fixedTimeValue += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try
				{
					Send(Message.FixedUpdate);
				}
				finally
				{
					Time.inFixedStep = false;
				}
			}
		}

		static void Send(Message message)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (!behaviour.destroyed && behaviour.started && behaviour.onEnableCalled) Call(behaviour, message);
			}
		}

		static void EndOfFrame()
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.WaitsForEndOfFrame) coroutine.Advance();
			}
			for (int guard = 0; guard < 100; guard++)
			{
				List<KeyValuePair<Object, double>> due = pendingDestroys.Where(p => p.Value <= Time.scaledTime + TimeTolerance).ToList();
				if (due.Count == 0) break;
				pendingDestroys.RemoveAll(p => p.Value <= Time.scaledTime + TimeTolerance);
				foreach (KeyValuePair<Object, double> p in due)
				{
					if (p.Key) DestroyNow(p.Key);
				}
			}
			foreach (string scene in pendingLoads.ToArray())
			{
				pendingLoads.Remove(scene);
				LoadScene(scene);
			}
			gameObjects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		internal static void RequestSceneLoad(string name)
		{
			pendingLoads.Add(name);
		}

		static void LoadScene(string name)
		{
			foreach (GameObject root in Roots())
			{
				if (!root.keptOnLoad) DestroyNow(root);
			}
			SceneManager.SetActiveScene(name);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.scaledTime + delay));
		}

		/// <summary>Destroys now: OnDisable then OnDestroy over the object (and its children), after which it equals null.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				DestroyGameObject(go);
			}
			else if (obj is Transform transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + transform.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			}
			else if (obj is Component component)
			{
				if (component.destroying) return;
				component.destroying = true;
				if (component is MonoBehaviour behaviour)
				{
					Refresh(behaviour);
					if (behaviour.awakened) Call(behaviour, Message.OnDestroy);
				}
				component.destroyed = true;
				component.gameObject.RemoveComponent(component);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed || go.beingDestroyed) return;
			List<GameObject> all = go.transform.SelfAndDescendants();
			foreach (GameObject g in all) g.beingDestroyed = true;
			foreach (GameObject g in all)
			{
				foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().ToArray()) Refresh(behaviour);
			}
			foreach (GameObject g in all)
			{
				foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().ToArray())
				{
					if (behaviour.awakened && !behaviour.destroyed) Call(behaviour, Message.OnDestroy);
				}
			}
			Transform parent = go.transform.parentValue;
			if (parent != null) parent.children.Remove(go.transform);
			foreach (GameObject g in all)
			{
				g.destroyed = true;
				foreach (Component component in g.components) component.destroyed = true;
			}
		}

		/// <summary>Activation and enabling of every MonoBehaviour on the object and its children brought up to date.</summary>
		internal static void RefreshHierarchy(GameObject go)
		{
			foreach (GameObject g in go.transform.SelfAndDescendants())
			{
				foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().ToArray()) Refresh(behaviour);
			}
		}

		/// <summary>Awake the first time the object is active; OnEnable/OnDisable when "active and enabled" changes.
		/// An inactive object's coroutines stop.</summary>
		internal static void Refresh(MonoBehaviour behaviour)
		{
			if (behaviour.destroyed) return;
			GameObject go = behaviour.gameObject;
			bool alive = !behaviour.destroying && !go.beingDestroyed && !go.destroyed;
			if (alive && !behaviour.awakened && go.live)
			{
				behaviour.awakened = true;
				Call(behaviour, Message.Awake);
				if (behaviour.destroyed) return;
				alive = !behaviour.destroying && !go.beingDestroyed && !go.destroyed;
			}
			bool active = alive && go.live;
			bool shouldBeEnabled = active && behaviour.enabledValue && behaviour.awakened;
			if (shouldBeEnabled && !behaviour.onEnableCalled)
			{
				behaviour.onEnableCalled = true;
				Call(behaviour, Message.OnEnable);
			}
			else if (!shouldBeEnabled && behaviour.onEnableCalled)
			{
				behaviour.onEnableCalled = false;
				Call(behaviour, Message.OnDisable);
			}
			if (!active)
			{
				foreach (Coroutine coroutine in coroutines.ToArray())
				{
					if (coroutine.owner == behaviour) coroutine.Stop();
				}
			}
		}

		enum Message { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy }

		static readonly Dictionary<Type, MethodInfo[]> messageMethods = new Dictionary<Type, MethodInfo[]>();

		/// <summary>The most derived parameterless method of that name, of any visibility, below MonoBehaviour.</summary>
		static MethodInfo FindMessage(Type type, Message message)
		{
			if (!messageMethods.TryGetValue(type, out MethodInfo[] methods))
			{
				methods = new MethodInfo[Enum.GetValues(typeof(Message)).Length];
				foreach (Message m in Enum.GetValues(typeof(Message)))
				{
					for (Type t = type; t != null && t != typeof(MonoBehaviour) && methods[(int)m] == null; t = t.BaseType)
					{
						methods[(int)m] = t.GetMethod(m.ToString(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					}
				}
				messageMethods[type] = methods;
			}
			return methods[(int)message];
		}

		/// <summary>Calls the message; an exception is logged and the frame goes on, as in Unity.
		/// A Start that returns IEnumerator runs as a coroutine.</summary>
		static void Call(MonoBehaviour behaviour, Message message)
		{
			MethodInfo method = FindMessage(behaviour.GetType(), message);
			if (method == null) return;
			try
			{
				object result = method.Invoke(behaviour, null);
				if (result is IEnumerator routine && message == Message.Start && behaviour.gameObject.live) behaviour.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}
}
