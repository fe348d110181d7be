// Stands in for the Unity editor: UnityEditor.Events.UnityEventTools, with which the editor (and
// here a scene built in code) adds persistent listeners, the ones an inspector would hold.
namespace UnityEditor.Events
{
	using UnityEngine.Events;

	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
		{
			unityEvent.AddPersistentDelegate(call);
		}
	}
}
