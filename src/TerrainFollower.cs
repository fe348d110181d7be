using UnityEngine;

/// <summary>
/// Moves with the ground: the object scrolls left as far as the terrain scrolled this frame.
/// </summary>
public class TerrainFollower : MonoBehaviour
{
	private void Update()
	{
		Terrain2D terrain = Terrain2D.GetTerrain2D();
		Vector3 position = transform.position;
		position.x -= terrain.deltaDistance;
		transform.position = position;
	}
}
