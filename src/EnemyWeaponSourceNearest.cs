/*
 * Each frame, moves the muzzle to whichever local offset lies nearest the current target, then
 * runs the base firing logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyWeaponSourceNearest : EnemyWeaponSource
{
	// Launching sources
	public List<Vector2> offsets = new List<Vector2>();

	/////////////////////////////////////////////////////////////////////////

	protected override void Update()
	{
		if (offsets.Count > 0)
		{
			Vector2 bestOffset = transform.TransformPoint(offsets[0]);
			// Squared distances keep the ordering without square roots. The target is last
			// frame's, since base.Update refreshes it afterwards. Ties keep the earlier offset.
			float distance = (_weaponTargetPosition - bestOffset).sqrMagnitude;
			for (int i=1; i<offsets.Count; ++i)
			{
				Vector2 offset = transform.TransformPoint(offsets[i]);
				float d = (_weaponTargetPosition - offset).sqrMagnitude;
				if (d < distance)
				{
					bestOffset = offset;
					distance = d;
				}
			}

			// With an empty list the muzzle keeps its previous position.
			_weaponStartPosition = bestOffset;
		}

		base.Update();
	}

	/////////////////////////////////////////////////////////////////////////

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		for (int i=0; i<offsets.Count; ++i)
		{
			Gizmos.DrawWireSphere(transform.TransformPoint(offsets[i]), 0.1f);
		}
	}

	/////////////////////////////////////////////////////////////////////////
}
