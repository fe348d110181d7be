using UnityEngine;

/// <summary>
/// Pushes the pump of a pump-action weapon forward again, at the player's reload speed.
/// </summary>
public class MamboStateTrunkPumpEnd : MamboTrunkStateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);

		_animationTime = _player.body.animationHelper.PlayAnimationTrunkPumpEnd(_player.reloadSpeed);
	}
}
