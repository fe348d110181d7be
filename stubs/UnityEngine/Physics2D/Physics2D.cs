// Stands in for the Unity engine: 2D physics (Physics2D, Rigidbody2D, Collider2D, Collision2D,
// ConstantForce2D) and LayerMask. Nothing is simulated: bodies and colliders keep the
// values set on them and never move, collide or raise collision messages by themselves.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

	[System.Flags]
	public enum RigidbodyConstraints2D
	{
		FreezePositionX = 1,
		FreezePositionY = 2,
		FreezeRotation = 4
	}

	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
	}

	public struct LayerMask
	{
		// Unity's built-in layers; any other name gets the next free user layer (from 8) the first
		// time it is asked for, and keeps it.
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};

		public static int NameToLayer(string layerName)
		{
			int layer;
			if (string.IsNullOrEmpty(layerName))
				return -1;
			if (!layers.TryGetValue(layerName, out layer))
			{
				layer = 8 + layers.Count - 5;
				if (layer > 31)
					return -1;
				layers[layerName] = layer;
			}
			return layer;
		}
	}

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		// In degrees.
		public float rotation { get; set; }
		public float gravityScale { get; set; } = 1f;
		public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
		public RigidbodyConstraints2D constraints { get; set; }

		public bool isKinematic
		{
			get { return bodyType == RigidbodyType2D.Kinematic; }
			set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		}

		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
			set
			{
				if (value)
					constraints |= RigidbodyConstraints2D.FreezeRotation;
				else
					constraints &= ~RigidbodyConstraints2D.FreezeRotation;
			}
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }

		// In world space: no shape, at its offset from the object's position.
		public Bounds bounds { get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); } }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public sealed class ConstantForce2D : Behaviour
	{
	}
}
