// Stands in for the Unity engine: Animator, AnimatorStateInfo and StateMachineBehaviour. No
// animator controller runs here: the Animator keeps the parameters set on it (a trigger reads as a
// bool, true until reset) and, per layer, the state last played; Update(deltaTime) moves that
// state's time on. Each state lasts one second, as no clip is loaded. A StateMachineBehaviour's
// methods run only when they are called.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string stateName;
		internal float time;

		// True for the state's name, alone or after its layer's name ("Base Layer.Entry").
		public bool IsName(string name)
		{
			return stateName != null && (name == stateName || name == "Base Layer." + stateName);
		}

		// Time in the state, in state lengths: 1.5 is half-way through its second loop.
		public float normalizedTime { get { return time / length; } }

		// In seconds.
		public float length { get { return 1f; } }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

		public void SetTrigger(string name) { bools[name] = true; }
		public void ResetTrigger(string name) { bools[name] = false; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public void SetFloat(string name, float value) { floats[name] = value; }

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		// Without a normalizedTime, a state already playing goes on and another starts at its start.
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (layer < 0)
				layer = 0;
			AnimatorStateInfo current = GetCurrentAnimatorStateInfo(layer);
			AnimatorStateInfo next = new AnimatorStateInfo();
			next.stateName = stateName;
			if (!float.IsNegativeInfinity(normalizedTime))
				next.time = normalizedTime * next.length;
			else if (current.stateName == stateName)
				next.time = current.time;
			states[layer] = next;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info;
			states.TryGetValue(layerIndex, out info);
			return info;
		}

		public void Update(float deltaTime)
		{
			foreach (int layer in new List<int>(states.Keys))
			{
				AnimatorStateInfo info = states[layer];
				info.time += deltaTime;
				states[layer] = info;
			}
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
