// Stands in for the Unity engine: Transform (hierarchy and local/world position, rotation and scale).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPositionValue = Vector3.zero;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		protected Transform() { }

		internal void TakePlaceOf(Transform old)
		{
			parentValue = old.parentValue;
			if (parentValue != null) parentValue.children[parentValue.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform child in children) child.parentValue = this;
			old.children.Clear();
			localPositionValue = old.localPositionValue;
			localRotationValue = old.localRotationValue;
			localScaleValue = old.localScaleValue;
		}

		internal void CopyLocalPose(Transform from)
		{
			localPositionValue = from.localPositionValue;
			localRotationValue = from.localRotationValue;
			localScaleValue = from.localScaleValue;
		}

		internal void AttachChild(Transform child)
		{
			child.parentValue = this;
			children.Add(child);
		}

		internal List<GameObject> SelfAndDescendants()
		{
			List<GameObject> result = new List<GameObject>();
			AddSelfAndDescendants(result);
			return result;
		}

		void AddSelfAndDescendants(List<GameObject> result)
		{
			result.Add(gameObject);
			foreach (Transform child in children) child.AddSelfAndDescendants(result);
		}

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentValue != null) t = t.parentValue;
				return t;
			}
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		/// <summary>Moves under a new parent (last child); keeps the world pose when worldPositionStays.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, parentValue)) return;
			for (Transform t = parent; t != null; t = t.parentValue)
			{
				if (t == this)
				{
					Debug.LogError("Cannot set the parent of '" + name + "' to itself or one of its children.");
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasLive = gameObject.live;
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = null;
			if (parent != null) parent.AttachChild(this);
			if (worldPositionStays)
			{
				rotation = worldRotation;
				position = worldPosition;
				Vector3 parentScale = parentValue == null ? Vector3.one : parentValue.lossyScale;
				localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			if (gameObject.live != wasLive) EngineLoop.RefreshHierarchy(gameObject);
		}

		static float Divide(float a, float b) { return b == 0f ? a : a / b; }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
			return children[index];
		}

		public int GetSiblingIndex()
		{
			if (parentValue != null) return parentValue.children.IndexOf(this);
			return EngineLoop.Roots().IndexOf(gameObject);
		}

		public void SetSiblingIndex(int index)
		{
			if (parentValue == null)
			{
				EngineLoop.MoveRoot(gameObject, index);
				return;
			}
			List<Transform> siblings = parentValue.children;
			siblings.Remove(this);
			siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }

		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }

		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

		/// <summary>
		/// Only read in this stub, while Unity's localEulerAngles can also be set, so code that
		/// assigns it does not compile here.
		/// </summary>
		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAngles; }
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		/// <summary>
		/// Read-only here as well, where Unity also lets eulerAngles be set.
		/// </summary>
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
		}

		/// <summary>The world scale, the product of the scales up the hierarchy.</summary>
		public Vector3 lossyScale
		{
			// Multiplies the scales axis by axis and ignores rotation, so under a rotated,
			// unevenly scaled parent it can differ from Unity, which takes lossyScale from the
			// world matrix.
			get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
		}

		/// <summary>A point from this transform's local space to world space.</summary>
		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, position);
			return parentValue == null ? p : parentValue.TransformPoint(p);
		}

		/// <summary>A world point into this transform's local space.</summary>
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = parentValue == null ? position : parentValue.InverseTransformPoint(position);
			p = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
			return new Vector3(Divide(p.x, localScaleValue.x), Divide(p.y, localScaleValue.y), Divide(p.z, localScaleValue.z));
		}

		/// <summary>Moves by the translation along this transform's own axes.</summary>
		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		/// <summary>Turns so that forward points at the target, with world up as up.</summary>
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction, Vector3.up);
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
