using UnityEngine;

/// <summary>
/// Pulls the pump of a pump-action weapon back after a shot, at the player's reload speed.
/// </summary>
public class MamboStateTrunkPumpBegin : MamboTrunkStateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);

		_animationTime = _player.body.animationHelper.PlayAnimationTrunkPumpBegin(_player.reloadSpeed);
		// Cleared so the pump is asked for again only by the next shot.
		animator.SetBool("pump", false);
	}
}
