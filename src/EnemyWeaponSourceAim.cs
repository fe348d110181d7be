/*
 * Turns a turret toward its target and fires along the barrel. Each frame, unless aim is locked
 * during a burst, it takes the base player or direction target. It turns its local z rotation
 * toward that target at angleSpeed degrees per second, within minAngle to maxAngle. It then sets
 * the muzzle at weaponStartOffset and runs the base logic. Its UpdateTargetPosition override,
 * called from base.Update, moves the target onto the line from the pivot through the muzzle, so
 * shots follow the barrel rather than the player.
 */
using UnityEngine;

public class EnemyWeaponSourceAim : EnemyWeaponSource
{
	[Header("Aim (CW desde (1,0))")]
	public float	startAngle;
	public float	minAngle;
	public float	maxAngle;
	public float	angleSpeed = 20f;
	public bool		lockAimWhileFiring;

	[Header("Fire")]
    public Vector2	weaponStartOffset = Vector2.zero;

	/////////////////////////////////////////////////////////////////////////

	protected override void Update()
	{
		// Check live configuration
		if (!IsFiringBurst() || !lockAimWhileFiring)
		{
		    // Aim
	        base.UpdateTargetPosition();
			// startAngle gives the barrel's rest direction, from which the target angle is
			// measured.
			Vector2 localPivotUp = Vector2.right.Rotate(startAngle);
	        Vector2 localPivotUpGlobal = transform.TransformPoint(localPivotUp.Rotate(-transform.localRotation.eulerAngles.z));
	        Vector2 forward = localPivotUpGlobal - (Vector2)transform.position;
	        Vector2 targetDirection = _weaponTargetPosition - (Vector2)transform.position;
	        float targetAngle = -forward.AngleSigned(targetDirection);
	        // MoveTowardsAngle wraps across 0 and 360 and moves at most deltaTime times
	        // angleSpeed; 20 degrees per second at 60 frames is about 0.33 degrees per frame.
	        float angle = Mathf.MoveTowardsAngle(transform.localRotation.eulerAngles.z, Mathf.Clamp(targetAngle, minAngle, maxAngle), Time.deltaTime*angleSpeed);
			transform.localRotation = Quaternion.Euler(0, 0, angle);
		}

		// Fire
		_weaponStartPosition = transform.TransformPoint(weaponStartOffset);
		base.Update();
	}

	/////////////////////////////////////////////////////////////////////////

    protected override void UpdateTargetPosition()
    {
        // Keeps the target distance and changes only its direction; if the muzzle sits on the
        // pivot, the normal is zero and the target falls on the muzzle.
        float targetDistance = (_weaponTargetPosition - _weaponStartPosition).magnitude;
		Vector2 normal = (_weaponStartPosition - (Vector2)transform.position).normalized;
        _weaponTargetPosition = _weaponStartPosition + normal*targetDistance;
    }

	/////////////////////////////////////////////////////////////////////////

	private void OnDrawGizmosSelected()
	{
		// Aim
		Vector2 localPivotUp = Vector2.right.Rotate(startAngle);
		float preAngle = transform.rotation.eulerAngles.z - transform.localRotation.eulerAngles.z;

		// Fire
		float ofs = Mathf.Max(0.1f, weaponStartOffset.magnitude);
		// The two lines show the aim limits and are at least 0.1 long even with a zero offset.
		Gizmos.color = new Color(1f, 1f, 1f);
		Gizmos.DrawWireSphere(transform.position + (Vector3) (weaponStartOffset.Rotate(preAngle)), 0.1f);
		Gizmos.DrawLine(transform.position, transform.position + (Vector3) ( localPivotUp.Rotate(preAngle+minAngle) * ofs ));
		Gizmos.DrawLine(transform.position, transform.position + (Vector3) ( localPivotUp.Rotate(preAngle+maxAngle) * ofs ));
    }

	/////////////////////////////////////////////////////////////////////////
}
