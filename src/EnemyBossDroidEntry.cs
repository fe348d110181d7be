/*
 * Entry phase of the droid boss: it aims at the player while horizontalStayMovement brings it in,
 * then disables that movement and sets the "aim" trigger.
 */
using UnityEngine;

public class EnemyBossDroidEntry : StateMachineBehaviour
{
    private EnemyBossDroid _droid;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _droid = animator.GetComponent<EnemyBossDroid>();
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _droid.AimToPosition(Mambo.GetPlayer().transform.position);

        if (_droid.horizontalStayMovement.IsMovedIn)
        {
            _droid.horizontalStayMovement.enabled = false;
            animator.SetTrigger("aim");
        }
    }
}
