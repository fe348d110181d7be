using UnityEngine;

/// <summary>
/// A circle of radius that cannot sink into the ground: when it does, it is lifted back onto the
/// surface and its rigidbody stops falling.
/// </summary>
public class TerrainCircleCollider : MonoBehaviour
{
	public float radius = 0.5f;
	public Rigidbody2D rigidBody;

	private void LateUpdate()
	{
		float ground = Terrain2D.GetTerrain2D().GetHeight(transform.position.x);
		Vector3 position = transform.position;
		if (position.y - radius < ground)
		{
			position.y = ground + radius;
			transform.position = position;
			if (rigidBody != null && rigidBody.velocity.y < 0f)
			{
				rigidBody.velocity = new Vector2(rigidBody.velocity.x, 0f);
			}
		}
	}
}
