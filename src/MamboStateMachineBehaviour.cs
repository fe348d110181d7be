/*
 * Root of the player's animator states. On enter it fetches the player, resets its timer and
 * clears "animationEnd". Each update advances the timer, scaled by the global animation speed
 * unless _useGlobalAnimationSpeed is off, and sets "animationEnd" once the timer passes
 * _animationTime. Subclasses must call base.OnStateEnter first, since _player is assigned here.
 */
using UnityEngine;

public class MamboStateMachineBehaviour : StateMachineBehaviour
{
    protected float _animationTime;
    protected float _currentAnimationTime;
    protected Mambo _player;
    protected bool _useGlobalAnimationSpeed = true;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _player = Mambo.GetPlayer();

        // The default of 1000000 seconds keeps "animationEnd" from firing unless a shorter time is
        // assigned after this runs.
        _animationTime = 1000000f;
        _currentAnimationTime = 0f;

        animator.ResetTrigger("animationEnd");
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_useGlobalAnimationSpeed)
        {
            _currentAnimationTime += Time.deltaTime * _player.body.animationHelper.GetGlobalAnimationSpeed();
        }
        else
        {
            _currentAnimationTime += Time.deltaTime;
        }

        if (_currentAnimationTime > _animationTime)
        {
            animator.SetTrigger("animationEnd");
        }
    }
}
