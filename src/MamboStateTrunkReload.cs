/*
 * Runs the reload as a phase machine: StartPhase plays a phase's animation and keeps its returned
 * length, and OnStateUpdate moves to the next phase once that much scaled time has passed. Put is
 * the only phase that adds bullets, and End hands control back by clearing the reload flag.
 */
using UnityEngine;

/// <summary>
/// Reloads the magazine at the player's reload speed: begin, put, end. Cartridges go in one by
/// one, picking and putting one more until the magazine is full.
/// </summary>
public class MamboStateTrunkReload : MamboTrunkStateMachineBehaviour
{
	private enum Phase
	{
		Begin,
		Put,
		Pick,
		End,
		Done
	}

	private Phase _phase;
	private float _phaseTime;
	private float _phaseElapsed;
	private bool _oneByOne;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);

		// Decided once on entry and kept for the whole reload, so every phase plays the same
		// family of animations.
		_oneByOne = _player.body.magazine.ammo.ammoType == AmmoData.AmmoType.Cartridge;
		StartPhase(Phase.Begin);
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateUpdate(animator, stateInfo, layerIndex);

		if (_phase == Phase.Done)
		{
			return;
		}
		// Scaled by the global animation speed so each phase ends when its animation does.
		_phaseElapsed += Time.deltaTime * _player.body.animationHelper.GetGlobalAnimationSpeed();
		if (_phaseElapsed < _phaseTime)
		{
			return;
		}

		Magazine magazine = _player.body.magazine;
		switch (_phase)
		{
			case Phase.Begin:
			case Phase.Pick:
				StartPhase(Phase.Put);
				break;
			case Phase.Put:
				// Example: one by one with 3 of 5, the count becomes 4, putAnotherOne is set and
				// Pick follows; otherwise the magazine fills at once and End follows.
				magazine.numBullets = _oneByOne ? magazine.numBullets + 1 : magazine.maxBullets;
				animator.SetBool("putAnotherOne", magazine.numBullets < magazine.maxBullets);
				StartPhase(magazine.numBullets < magazine.maxBullets ? Phase.Pick : Phase.End);
				break;
			case Phase.End:
				_phase = Phase.Done;
				animator.SetBool("reload", false);
				// Lets the base state end on its next update.
				_animationTime = 0f;
				break;
		}
	}

	private void StartPhase(Phase phase)
	{
		MamboAnimationHelper helper = _player.body.animationHelper;
		float speed = _player.reloadSpeed;
		_phase = phase;
		_phaseElapsed = 0f;
		switch (phase)
		{
			case Phase.Begin:
				_phaseTime = _oneByOne ? helper.PlayAnimationTrunkReloadOneByOneBegin(speed) : helper.PlayAnimationTrunkReloadBegin(speed);
				break;
			case Phase.Put:
				_phaseTime = _oneByOne ? helper.PlayAnimationTrunkReloadOneByOnePut(speed) : helper.PlayAnimationTrunkReloadPut(speed);
				break;
			case Phase.Pick:
				// Only reached one by one, since a full fill always leads to End.
				_phaseTime = helper.PlayAnimationTrunkReloadOneByOnePick(speed);
				break;
			case Phase.End:
				_phaseTime = _oneByOne ? helper.PlayAnimationTrunkReloadOneByOneEnd(speed) : helper.PlayAnimationTrunkReloadEnd(speed);
				break;
		}
	}
}
