/*
 * Base for iron armor states: after the shared setup finds the player, it casts the player's
 * vehicle into _vehicle for subclasses.
 */
using UnityEngine;

public class MamboStateIronArmorMachineBehaviour : MamboStateMachineBehaviour
{
    protected MamboVehicleIronArmor _vehicle;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        _vehicle = (MamboVehicleIronArmor)_player.vehicle;
    }
}
