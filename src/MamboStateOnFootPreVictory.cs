/*
 * Victory approach: on top of the inherited run behaviour, the player is invulnerable and cannot
 * be shot. After 1.5 s the goal base is activated once. Once on it, touch is disabled and
 * "victory" triggers when grounded.
 */
using UnityEngine;

public class MamboStateOnFootPreVictory : MamboStateOnFootRun
{
    private float _elapsed;
    private bool _baseGoalActivated;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        _player.isInvulnerable = true;
        _player.canBeShot = false;
        _elapsed = 0f;
        _baseGoalActivated = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        _elapsed += Time.deltaTime;
        // The flag keeps SetActive from being repeated on every frame after 1.5 s.
        if (!_baseGoalActivated && _elapsed >= 1.5f)
        {
            EntityManager.instance.baseGoal.gameObject.SetActive(true);
            _baseGoalActivated = true;
        }

        if (_player.onGoalBase)
        {
            // Touch is disabled as soon as the player is on the goal base, even before landing, so
            // no input interferes while waiting to touch the floor.
            ScreenTouchManager.instance.isTouchEnabled = false;

            if (_vehicle.onFloor)
            {
                animator.SetTrigger("victory");
            }
        }
    }
}
