/*
 * Fires from two local points in turn. FireOneShot toggles the choice after each shot, and the
 * next Update moves the muzzle to the other point, so consecutive shots alternate.
 */
using UnityEngine;

public class EnemyWeaponSourceFixedDouble : EnemyWeaponSource
{
	// Launching sources
    [Header("Source fixed double")]
	public Vector2 sourcePosition1 = Vector2.left;
	public Vector2 sourcePosition2 = Vector2.right;

	private bool _useSource1 = true;

	/////////////////////////////////////////////////////////////////////////

	protected override void Update()
	{
		if (_useSource1)
		{
			_weaponStartPosition = transform.TransformPoint(sourcePosition1);
		}
		else
		{
			_weaponStartPosition = transform.TransformPoint(sourcePosition2);
		}
		
		base.Update();
	}

	/////////////////////////////////////////////////////////////////////////

	protected override void FireOneShot ()
	{
		base.FireOneShot();
		// Toggled after the shot so the shot uses the current point; the toggle carries across
		// bursts, so a 3-shot burst starting on point 1 ends on it and the next burst starts on
		// point 2.
		_useSource1 = !_useSource1;
	}

	/////////////////////////////////////////////////////////////////////////

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;		
		Gizmos.DrawWireSphere(transform.TransformPoint(sourcePosition1), 0.1f);
		Gizmos.DrawWireSphere(transform.TransformPoint(sourcePosition2), 0.1f);
	}

	/////////////////////////////////////////////////////////////////////////
}
