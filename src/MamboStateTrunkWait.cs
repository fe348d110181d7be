/*
 * Resets the trunk animator on entry by clearing every aim, pump, reload, putAnotherOne and
 * grenade parameter, so no request carries over. Unlike the other trunk states it does not call
 * the base OnStateEnter. Its update and exit do nothing.
 */
using UnityEngine;

public class MamboStateTrunkWait : MamboTrunkStateMachineBehaviour
{ 
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool("aimTargets", false);
		animator.SetBool("pump", false);
		animator.SetFloat("aimAngle", 0);
		animator.SetBool("reload", false);
		animator.SetBool("putAnotherOne", false);
		animator.SetBool("throwGrenade", false);
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		
	}
}
