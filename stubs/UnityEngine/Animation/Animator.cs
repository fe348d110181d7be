// Stands in for the Unity engine: Animator, AnimatorStateInfo and StateMachineBehaviour. No
// animator controller runs here: the Animator keeps the bool parameters set on it (a trigger reads as
// a bool, true until reset; nothing reads a float back) and, per layer, the state last played at the
// time it was played at; time does not move on (the game's one Update call passes no time). Each
// state lasts one second, as no clip is loaded. A StateMachineBehaviour's methods run only when they
// are called.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string stateName;
		internal float time;

		public bool IsName(string name)
		{
			return name == stateName;
		}

		// Time in the state, in state lengths: 1.5 is half-way through its second loop.
		public float normalizedTime { get { return time / length; } }

		// In seconds.
		public float length { get { return 1f; } }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

		public void SetTrigger(string name) { bools[name] = true; }
		public void ResetTrigger(string name) { bools[name] = false; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public void SetFloat(string name, float value) { }

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			AnimatorStateInfo next = new AnimatorStateInfo();
			next.stateName = stateName;
			next.time = normalizedTime * next.length;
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
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
