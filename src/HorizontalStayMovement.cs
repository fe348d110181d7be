using UnityEngine;

/// <summary>
/// Brings the object in from where it spawned to its stay position movementX at speed units per
/// second; from then on it is moved in.
/// </summary>
public class HorizontalStayMovement : MonoBehaviour
{
	public float movementX;
	public float speed = 3f;

	private bool _isMovedIn;

	public bool IsMovedIn { get { return _isMovedIn; } }

	private void Update()
	{
		Vector3 position = transform.position;
		position.x = Mathf.MoveTowards(position.x, movementX, speed * Time.deltaTime);
		transform.position = position;
		_isMovedIn = position.x == movementX;
	}
}
