/*
 * Trunk stand state: on entry it stops any trunk animation and zeroes the aim in both the
 * animation helper and the animator, then each frame it tells the animator whether the player has
 * shooting targets.
 */
using UnityEngine;

public class MamboStateTrunkStand : MamboTrunkStateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);
		
		_player.body.animationHelper.StopAnimationTrunk();
		_player.body.animationHelper.Aim(0);
		animator.SetFloat("aimAngle", 0);
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateUpdate(animator, stateInfo, layerIndex);
		// The animator can leave this state once aimTargets turns true, as soon as any target is
		// in the list.
		animator.SetBool("aimTargets", _player.shootingTargets.Count > 0);
	}
}
