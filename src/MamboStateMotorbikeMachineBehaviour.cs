/*
 * Base for motorbike states: after the shared setup finds the player, it casts the player's
 * vehicle into _vehicle.
 */
using UnityEngine;

public class MamboStateMotorbikeMachineBehaviour : MamboStateMachineBehaviour
{
    protected MamboVehicleMotorbike _vehicle;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        _vehicle = (MamboVehicleMotorbike)_player.vehicle;
    }
}
