using UnityEngine;

/// <summary>
/// Floats: the object scrolls left with the water and rides its surface, offsetY above it.
/// </summary>
public class WaterFollower : MonoBehaviour
{
	public float offsetY;

	private void Update()
	{
		Water2D water = Water2D.GetWater2D();
		Vector3 position = transform.position;
		position.x -= water.deltaDistance;
		position.y = water.GetHeight(position.x) + offsetY;
		transform.position = position;
	}
}
