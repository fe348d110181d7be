/*
 * Starts the grenade wind-up. It plays the begin clip and stores its duration in _animationTime.
 * It also clears the throwGrenade request, so the state is not entered again, and keeps
 * throwingGrenade true until the state exits.
 */
using UnityEngine;

public class MamboStateTrunkThrowGrenadeBegin : MamboTrunkStateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);
		
		_animationTime = _player.body.animationHelper.PlayAnimationTrunkThrowGrenadeBegin();
		animator.SetBool("throwGrenade", false);
		animator.SetBool("throwingGrenade", true);
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool("throwingGrenade", false);
	}
}
