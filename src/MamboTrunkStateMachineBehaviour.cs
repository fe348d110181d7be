/*
 * Base for trunk animator states. After the shared entry logic it starts the bandana run
 * animation, so every subclass that calls base.OnStateEnter plays it.
 */
using UnityEngine;

public class MamboTrunkStateMachineBehaviour : MamboStateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);
		
		_player.body.animationHelper.PlayAnimationBandanaRun();
	}
}
