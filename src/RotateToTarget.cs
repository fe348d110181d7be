using UnityEngine;

/// <summary>
/// Turns the object toward the player at up to rotationSpeed degrees per second, its right side
/// pointing at the player.
/// </summary>
public class RotateToTarget : MonoBehaviour
{
	public float rotationSpeed = 90f;

	private void Update()
	{
		Vector2 direction = Mambo.GetPlayer().transform.position - transform.position;
		float targetAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		float angle = Mathf.MoveTowardsAngle(transform.rotation.eulerAngles.z, targetAngle, rotationSpeed * Time.deltaTime);
		transform.rotation = Quaternion.Euler(0f, 0f, angle);
	}
}
