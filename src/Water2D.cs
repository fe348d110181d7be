using UnityEngine;

/// <summary>
/// The scrolling water: waves of waveHeight around waterHeight, one crest every waveLength units,
/// moving left at waterSpeed units per second while updates are enabled.
/// </summary>
public class Water2D : MonoBehaviour
{
	private static Water2D _water;

	public float waterHeight = 2f;
	public float waveHeight = 0.2f;
	public float waveLength = 6f;
	public float waterSpeed;
	public bool isUpdateEnabled = true;

	private float _distance;
	private float _deltaDistance;

	public float deltaDistance { get { return _deltaDistance; } }

	public static Water2D GetWater2D()
	{
		return _water;
	}

	private void Awake()
	{
		_water = this;
	}

	private void OnDestroy()
	{
		if (_water == this)
		{
			_water = null;
		}
	}

	private void Update()
	{
		_deltaDistance = isUpdateEnabled ? waterSpeed * Time.deltaTime : 0f;
		_distance += _deltaDistance;
	}

	public float GetHeight(float x)
	{
		return waterHeight + waveHeight * Mathf.Sin((x + _distance) / waveLength * 2f * Mathf.PI);
	}
}
