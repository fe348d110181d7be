/*
 * Fires one burst from the animator's EnemyWeaponSource each time the animator leaves this state.
 */
using UnityEngine;

public class EnemyBoatInflatableFire : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<EnemyWeaponSource>().FireOneBurst(false);
    }
}
