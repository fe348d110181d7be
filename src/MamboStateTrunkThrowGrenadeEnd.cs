/*
 * Finishes a grenade throw. It plays the end clip, then spawns a player grenade gun scaled to
 * stage difficulty and uses up one grenade. With no grenades left it plays the empty sound
 * instead. Either way throwingGrenade stays true until exit.
 */
using UnityEngine;

public class MamboStateTrunkThrowGrenadeEnd : MamboTrunkStateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);
		
		_animationTime = _player.body.animationHelper.PlayAnimationTrunkThrowGrenadeEnd();

		if (_player.body.grenadeSlot.numGrenades > 0)
		{
			// firePower is the grenade power times the stage's enemy health multiplier for the
			// equipped DPS, divided by 100 and rounded. For example, power 50 with multiplier 4
			// gives 2.
			int firePower = Mathf.RoundToInt(_player.body.equippedStats.grenadePower.value*GameManager.instance.stage.GetEnemyHealthMultiplier(PlayerStats.instance.GetEquippedDPS())/100.0f);
            Gun gun = Instantiate(_player.body.grenadeData.gun);
            // The body places the new gun. It is then marked as a player grenade gun and given the
            // computed power.
            _player.body.SetGrenadeGunTransform(gun.transform);
            gun.enemyGun = false;
            gun.firePower = firePower;
            gun.isGrenadeGun = true;
            
			AudioManager.instance.gameSource.PlayOneShot(_player.body.grenadeData.audioClipOnFire);

            // The count drops only when a grenade was actually spawned, so it never goes below
            // zero here.
            _player.body.grenadeSlot.numGrenades--;
		}
		else
		{
			AudioManager.instance.gameSource.PlayOneShot(_player.body.audioClipEmptyGrenade);
		}

		animator.SetBool("throwingGrenade", true);
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool("throwingGrenade", false);
	}
}
