using UnityEngine;

/// <summary>
/// The scrolling ground: rolling hills between terrainMinHeight and terrainMaxHeight, one top every
/// hillLength units. It scrolls left at terrainSpeed units per second while updates are enabled;
/// deltaDistance is how far it scrolled in the last frame.
/// </summary>
public class Terrain2D : MonoBehaviour
{
	private static Terrain2D _terrain;

	public float terrainMinHeight = 1f;
	public float terrainMaxHeight = 3f;
	public float hillLength = 20f;
	public float terrainSpeed;
	public bool isUpdateEnabled = true;

	private float _distance;
	private float _deltaDistance;

	public float deltaDistance { get { return _deltaDistance; } }

	public static Terrain2D GetTerrain2D()
	{
		return _terrain;
	}

	private void Awake()
	{
		_terrain = this;
	}

	private void OnDestroy()
	{
		if (_terrain == this)
		{
			_terrain = null;
		}
	}

	private void Update()
	{
		_deltaDistance = isUpdateEnabled ? terrainSpeed * Time.deltaTime : 0f;
		_distance += _deltaDistance;
	}

	/// <summary>
	/// Height of the ground at world x. The valley bottoms sit at the minimum, e.g. at x = 0 before
	/// any scroll, and the tops half a hill further on.
	/// </summary>
	public float GetHeight(float x)
	{
		float phase = (x + _distance) / hillLength * 2f * Mathf.PI;
		return Mathf.Lerp(terrainMinHeight, terrainMaxHeight, 0.5f - 0.5f * Mathf.Cos(phase));
	}
}
