/*
 * Moves the muzzle each frame to a randomly chosen local offset, so each shot can leave from any
 * point regardless of the previous one.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyWeaponSourceRandom : EnemyWeaponSource
{
	// Launching sources
	public List<Vector2> randomOffsets = new List<Vector2>();	// Local space

	/////////////////////////////////////////////////////////////////////////

	protected override void Update()
	{
		// A new pick happens every frame, not once per shot; the list needs at least one entry
		// because Random.Range(0, 0) returns 0.
		_weaponStartPosition = transform.TransformPoint(randomOffsets[Random.Range(0, randomOffsets.Count)]);
		base.Update();
	}

	/////////////////////////////////////////////////////////////////////////

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;

		for (int i=0; i<randomOffsets.Count; ++i)
		{
			Gizmos.DrawWireSphere(transform.TransformPoint(randomOffsets[i]), 0.1f);
		}
	}

	/////////////////////////////////////////////////////////////////////////
}
