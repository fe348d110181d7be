// Stands in for the Unity engine: UnityEngine.UI layout (RectOffset, LayoutGroup,
// HorizontalOrVerticalLayoutGroup, HorizontalLayoutGroup, VerticalLayoutGroup, LayoutRebuilder).
// Layout runs only when LayoutRebuilder.ForceRebuildLayoutImmediate is called: an enabled group
// then places its active children one after another from its upper-left corner, after the padding
// and with the spacing between them, each keeping its own size. Nothing resizes the group itself.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	[System.Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left; this.right = right; this.top = top; this.bottom = bottom;
		}
	}
}

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();

		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }

		internal abstract void Arrange();

		protected List<RectTransform> ActiveChildren()
		{
			var children = new List<RectTransform>();
			for (int i = 0; i < transform.childCount; i++)
			{
				RectTransform child = transform.GetChild(i) as RectTransform;
				if (child != null && child.gameObject.activeSelf)
					children.Add(child);
			}
			return children;
		}

		// Anchors the child to the group's upper-left corner and puts its own upper-left corner at
		// (x, y) below and right of that corner.
		protected static void Place(RectTransform child, float x, float y)
		{
			Vector2 size = child.rect.size;
			Vector2 pivot = child.pivot;
			child.anchorMin = new Vector2(0f, 1f);
			child.anchorMax = new Vector2(0f, 1f);
			child.sizeDelta = size;
			child.anchoredPosition = new Vector2(x + size.x * pivot.x, -(y + size.y * (1f - pivot.y)));
		}
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing = 0;

		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

		internal void Arrange(bool horizontal)
		{
			float cursor = horizontal ? m_Padding.left : m_Padding.top;
			foreach (RectTransform child in ActiveChildren())
			{
				if (horizontal)
				{
					Place(child, cursor, m_Padding.top);
					cursor += child.rect.width + m_Spacing;
				}
				else
				{
					Place(child, m_Padding.left, cursor);
					cursor += child.rect.height + m_Spacing;
				}
			}
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		internal override void Arrange() { Arrange(true); }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		internal override void Arrange() { Arrange(false); }
	}

	public static class LayoutRebuilder
	{
		// Lays out each enabled group on the rect and on its active children.
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
			if (layoutRoot == null)
				return;
			LayoutGroup[] groups = layoutRoot.GetComponentsInChildren<LayoutGroup>();
			foreach (LayoutGroup group in groups)
			{
				if (group.enabled)
					group.Arrange();
			}
		}
	}
}
