// Stands in for the Unity engine: RectTransform (a UI rectangle; keeps the values set on it).
using System;

namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
		Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
		Vector2 pivotValue = new Vector2(0.5f, 0.5f);
		Vector2 sizeDeltaValue = new Vector2(100f, 100f);

		/// <summary>Where the pivot sits, relative to the point the anchors give in the parent's rect.</summary>
		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - AnchorReference(); }
			set
			{
				Vector2 p = AnchorReference() + value;
				localPosition = new Vector3(p.x, p.y, localPosition.z);
			}
		}

		Vector2 AnchorReference()
		{
			RectTransform parentRect = parent as RectTransform;
			if (parentRect == null) return Vector2.zero;
			Rect r = parentRect.rect;
			Vector2 anchor = anchorMinValue + Vector2.Scale(anchorMaxValue - anchorMinValue, pivotValue);
			return r.position + Vector2.Scale(r.size, anchor);
		}

		public Vector2 sizeDelta { get { return sizeDeltaValue; } set { sizeDeltaValue = value; } }

		public Vector2 anchorMin
		{
			get { return anchorMinValue; }
			set { Vector2 keep = anchoredPosition; anchorMinValue = value; anchoredPosition = keep; }
		}

		public Vector2 anchorMax
		{
			get { return anchorMaxValue; }
			set { Vector2 keep = anchoredPosition; anchorMaxValue = value; anchoredPosition = keep; }
		}

		public Vector2 pivot
		{
			get { return pivotValue; }
			set { Vector2 keep = anchoredPosition; pivotValue = value; anchoredPosition = keep; }
		}

		/// <summary>The rectangle in local space: its size from sizeDelta and the anchors' share of the parent.</summary>
		public Rect rect
		{
			get
			{
				RectTransform parentRect = parent as RectTransform;
				Vector2 parentSize = parentRect == null ? Vector2.zero : parentRect.rect.size;
				Vector2 size = sizeDeltaValue + Vector2.Scale(parentSize, anchorMaxValue - anchorMinValue);
				return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
			}
		}

		/// <summary>The lower left corner's offset from the lower left anchor.</summary>
		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDeltaValue, pivotValue); }
			set
			{
				Vector2 offset = value - offsetMin;
				sizeDeltaValue -= offset;
				anchoredPosition += Vector2.Scale(offset, Vector2.one - pivotValue);
			}
		}

		/// <summary>The upper right corner's offset from the upper right anchor.</summary>
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDeltaValue, Vector2.one - pivotValue); }
			set
			{
				Vector2 offset = value - offsetMax;
				sizeDeltaValue += offset;
				anchoredPosition += Vector2.Scale(offset, pivotValue);
			}
		}

		/// <summary>The rect's corners in local space: bottom left, top left, top right, bottom right.</summary>
		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			if (fourCornersArray == null || fourCornersArray.Length < 4)
			{
				Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
				return;
			}
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		/// <summary>The rect's corners in world space, in the same order.</summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			if (fourCornersArray == null || fourCornersArray.Length < 4)
			{
				Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
				return;
			}
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
		}
	}
}
