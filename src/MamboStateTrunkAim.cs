using UnityEngine;

/// <summary>
/// Aims at the nearest target that can be shot and fires at the weapon's rate: each shot spends a
/// bullet (none with infinite ammo) and hits the target once per shot of the ammo, critically at
/// the critical chance. Fast shots halve the interval and bullet time quarters it, as for the iron
/// armor. A pump-action weapon asks for a pump after each shot. An empty power-up weapon gives way
/// to the equipped one; an empty magazine waits for a reload. With no target left the trunk stops
/// aiming.
/// </summary>
public class MamboStateTrunkAim : MamboTrunkStateMachineBehaviour
{
	private float _elapsedFire;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);

		_player.body.animationHelper.PlayAnimationTrunkAim();
		// The first shot goes off as soon as the aim is on a target.
		_elapsedFire = float.MaxValue;
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateUpdate(animator, stateInfo, layerIndex);

		Enemy target = null;
		for (int i = 0; i < _player.shootingTargets.Count; i++)
		{
			Enemy candidate = _player.shootingTargets[i];
			if (candidate != null && candidate.CanBeShot())
			{
				target = candidate;
				break;
			}
		}
		animator.SetBool("aimTargets", target != null);
		if (target == null)
		{
			return;
		}

		MamboBody body = _player.body;
		// Clockwise from the right, like the aim frames: straight down is 90.
		Vector2 direction = (Vector2)target.transform.position + target.targetOffset - (Vector2)body.transform.position;
		float aimAngle = Mathf.Repeat(-Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, 360f);
		body.animationHelper.Aim(aimAngle);
		animator.SetFloat("aimAngle", aimAngle);

		if (body.magazine.numBullets <= 0)
		{
			if (body.weaponData is WeaponPowerUpData)
			{
				body.AmmoDidRunOut();
			}
			return;
		}

		// e.g. 120 shots per minute fire every 0.5 s.
		float interval = 60f / Mathf.Max(1, body.equippedStats.fireShootsPerMinute.value);
		if (body.IsPowerUpEnabled(MamboBody.MamboBodyPowerUpType.FastShots))
		{
			interval *= 0.5f;
		}
		if (GameManager.instance.IsBulletTimeEnabled())
		{
			interval *= 0.25f;
		}

		_elapsedFire += Time.deltaTime;
		if (_elapsedFire >= interval)
		{
			_elapsedFire = 0f;
			Fire(target, aimAngle);
			if (body.weaponData.fireAction == WeaponData.FireAction.Pump)
			{
				animator.SetBool("pump", true);
			}
		}
	}

	private void Fire(Enemy target, float aimAngle)
	{
		MamboBody body = _player.body;
		GameManager.instance.numShots++;
		if (!body.IsPowerUpEnabled(MamboBody.MamboBodyPowerUpType.InfiniteAmmo))
		{
			body.magazine.numBullets--;
		}

		AmmoData ammo = body.weaponData.ammo;
		if (ammo.sfx != null)
		{
			Transform sfx = Instantiate(ammo.sfx);
			sfx.position = body.GetGunPosition(aimAngle);
			sfx.rotation = Quaternion.Euler(0f, 0f, -aimAngle);
		}

		for (int i = 0; i < ammo.shots && target.CanSolveGunCollision(); i++)
		{
			Gun gun = Instantiate(GunManager.instance.gunDummy).GetComponent<Gun>();
			gun.enemyGun = false;
			gun.firePower = body.equippedStats.firePower.value;
			gun.isCritical = Random.Range(0, 100) < body.equippedStats.criticalChance.value;
			target.GunHit(gun);
			Destroy(gun.gameObject);
		}
	}
}
