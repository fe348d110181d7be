using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage backdrop. Each layer scrolls left at parallaxSpeed times its speedFactor, and wraps
/// back by its width so it repeats without end.
/// </summary>
public class ParallaxContainer : MonoBehaviour
{
	[Serializable]
	public class Layer
	{
		public Transform transform;
		public float speedFactor = 1f;
		public float width = 20f;
	}

	private static ParallaxContainer _parallax;

	public List<Layer> layers = new List<Layer>();
	public float parallaxSpeed;

	public static ParallaxContainer GetParallax()
	{
		return _parallax;
	}

	private void Awake()
	{
		_parallax = this;
	}

	private void OnDestroy()
	{
		if (_parallax == this)
		{
			_parallax = null;
		}
	}

	private void Update()
	{
		for (int i = 0; i < layers.Count; i++)
		{
			Layer layer = layers[i];
			Vector3 position = layer.transform.localPosition;
			position.x -= parallaxSpeed * layer.speedFactor * Time.deltaTime;
			if (position.x <= -layer.width)
			{
				position.x += layer.width;
			}
			layer.transform.localPosition = position;
		}
	}
}
