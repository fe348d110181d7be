/*
 * Fires from a single point fixed in the object's local space, converted to world space each frame
 * before the base firing logic runs.
 */
using UnityEngine;

public class EnemyWeaponSourceFixed : EnemyWeaponSource
{
	// Launching source
    [Header("Source fixed")]
	public Vector2 sourcePosition = Vector2.zero;

	/////////////////////////////////////////////////////////////////////////

	protected override void Update()
	{
		_weaponStartPosition = transform.TransformPoint(sourcePosition);
		base.Update();
	}

	/////////////////////////////////////////////////////////////////////////

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;		
		Gizmos.DrawWireSphere(transform.TransformPoint(sourcePosition), 0.1f);
		if (autoTargetType == AutoTargetType.Direction)
		{
			Gizmos.color = Color.yellow;		
			// Draws autoTargetVector from the source point in local space, which is the Direction
			// target the base computes.
			Gizmos.DrawLine(transform.TransformPoint(sourcePosition), transform.TransformPoint(sourcePosition+autoTargetVector));
		}
	}

	/////////////////////////////////////////////////////////////////////////
}
