using UnityEngine;

/// <summary>
/// Running on foot. Touching speeds the run up and letting go slows it down; on the floor a swipe
/// up jumps, right jumps forward, left jumps backwards and down rolls, each only while the
/// tutorial allows it; with the double jump skill a swipe up jumps once more in the air. Once the
/// main mission is complete, or failed with the goal base still shown, the run heads for the goal.
/// </summary>
public class MamboStateOnFootRun : MamboStateOnFootMachineBehaviour
{
    private float _elapsedJump = 99999f;
    private float _rollRemaining;
    private bool _doubleJumped;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        _player.canBeShot = true;
        _player.body.animationHelper.PlayAnimationLegsRun();
        _vehicle.trunkAnimator.ResumeAnimator();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        _elapsedJump += Time.deltaTime;
        if (_rollRemaining > 0f)
        {
            // Roll time follows the animation, so it stretches with the global animation speed.
            _rollRemaining -= Time.deltaTime * _player.body.animationHelper.GetGlobalAnimationSpeed();
            if (_rollRemaining <= 0f)
            {
                _player.isDodging = false;
            }
        }

        if (_vehicle.onFloor)
        {
            _doubleJumped = false;
            ScreenTouchManager touch = ScreenTouchManager.instance;
            if (_vehicle.canJump && touch.UseSwipeUp())
            {
                _vehicle.JumpUp();
                OnJump();
            }
            else if (_vehicle.canJump && touch.UseSwipeRight())
            {
                _vehicle.JumpForward();
                OnJump();
            }
            else if (_vehicle.canJump && touch.UseSwipeLeft())
            {
                _vehicle.JumpBackwards();
                OnJump();
            }
            else if (_vehicle.canRoll && !_player.isDodging && touch.UseSwipeDown())
            {
                Roll();
            }
            else if (_elapsedJump > 0.25f && !_player.isDodging && !_player.body.animationHelper.IsAnimationLegsRunPlaying())
            {
                // Back on the floor after a jump or a roll.
                _player.body.animationHelper.PlayAnimationLegsRun();
            }

            // The jump's own speed is kept, unclamped, until it has left the floor.
            if (_elapsedJump > 0.25f)
            {
                UpdateVelocityX();
            }
        }
        else if (_vehicle.canDoubleJump && _vehicle.canJump && !_doubleJumped && ScreenTouchManager.instance.UseSwipeUp())
        {
            _doubleJumped = true;
            _vehicle.JumpUp();
            OnJump();
        }

        Mission mission = GameManager.instance.mainMission;
        if (mission.isComplete || (mission.isFailed && mission.showBaseGoalOnFail))
        {
            animator.SetTrigger("preVictory");
        }
    }

    private void OnJump()
    {
        _elapsedJump = 0f;
        _player.body.animationHelper.PlayAnimationLegsJump();
    }

    private void Roll()
    {
        _rollRemaining = _player.body.animationHelper.PlayAnimationRoll();
        _player.isDodging = true;
        AudioManager.PlayOneShotRandom(_vehicle.audioClipsRoll);
        EventManager.instance.onVehicleRoll.Invoke();
    }

    private void UpdateVelocityX()
    {
        if (!_vehicle.canRun)
        {
            return;
        }

        float velocityX = _vehicle.autoMovementVelocityX;
        if (ScreenTouchManager.instance.IsTouchingScreen())
        {
            velocityX += Time.deltaTime * _vehicle.acceleration;
        }
        else
        {
            // decceleration is added, so it must be negative to slow the run.
            velocityX += Time.deltaTime * _vehicle.decceleration;
        }
        velocityX = Mathf.Clamp(velocityX, _vehicle.autoMovementMinVelocityX, _vehicle.autoMovementMaxVelocityX);

        // Stops at a screen bound when still moving toward it.
        if (velocityX > 0f && Mathf.Abs(_player.transform.position.x - _vehicle.maxPositionX) < 0.05f)
        {
            velocityX = 0f;
        }
        else if (velocityX < 0f && Mathf.Abs(_player.transform.position.x - _vehicle.minPositionX) < 0.05f)
        {
            velocityX = 0f;
        }
        _vehicle.autoMovementVelocityX = velocityX;
    }
}
