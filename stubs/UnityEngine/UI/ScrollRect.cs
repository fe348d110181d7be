// Stands in for the Unity engine: UnityEngine.UI.ScrollRect. No dragging or inertia runs here: the
// scroll keeps its content, viewport, flags, velocity and normalized positions as they are set
// (normalized positions are not clamped, as in Unity's unrestricted and elastic modes).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] bool m_Inertia = true;
		[SerializeField] Vector2 m_NormalizedPosition;
		Vector2 m_Velocity;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public Vector2 velocity { get { return m_Velocity; } }

		// With no viewport set, the scroll's own rect is the viewport, as in Unity.
		public RectTransform viewport
		{
			get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
		}

		public Vector2 normalizedPosition { get { return m_NormalizedPosition; } set { m_NormalizedPosition = value; } }
		public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { m_NormalizedPosition.x = value; } }
		public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { m_NormalizedPosition.y = value; } }

		public virtual void StopMovement() { m_Velocity = Vector2.zero; }
	}
}
