// Stands in for the Unity engine: Canvas and CanvasGroup. Nothing is drawn; a canvas covers the
// whole screen and a group keeps its alpha and interactable flag (Selectable.IsInteractable reads it).
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;

		public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}
}
