/*
 * Runs the player's horse-riding animator state. While the horse is on the floor, a swipe up
 * launches a jump with sounds, an effect and a jump event. Otherwise the run animation resumes
 * once a quarter second has passed since the last jump. Horizontal speed rises while the screen is
 * held and falls otherwise, is clamped on the floor and is zeroed at the lane edges. The trunk
 * animator runs only between state enter and exit.
 */
using UnityEngine;

public class MamboStateHorseMachineBehaviour : MamboStateMachineBehaviour
{
    protected MamboVehicleHorse _vehicle;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        // This cast throws if the player's current vehicle is not a MamboVehicleHorse; every
        // derived state reads the cached result as _vehicle.
        _vehicle = (MamboVehicleHorse)_player.vehicle;
    }
}

public class MamboStateHorseRun : MamboStateHorseMachineBehaviour
{
    /// <summary>
    /// Starts very large, so the run animation is not held back during the first frames of the
    /// state.
    /// </summary>
    private float _elapsedJump = 99999f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        _player.canBeShot = true;
        UpdateAnimations(_player);

        _vehicle.trunkAnimator.ResumeAnimator();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        _elapsedJump += Time.deltaTime;
        UpdateAnimations(_player);

        if (_vehicle.onFloor)
        {
            if (ScreenTouchManager.instance.UseSwipeUp())
            {
                _player.rigidBody.velocity = new Vector2(0f, _vehicle.jumpVelocityY);
                // A jump always carries at least 30% of top speed forward. For example, with a
                // maximum of 10, a speed of 1 becomes 3 while 5 stays 5.
                _vehicle.autoMovementVelocityX = Mathf.Max(_vehicle.autoMovementVelocityX, _vehicle.autoMovementMaxVelocityX * 0.3f );
                _vehicle.horse.PlayAnimationJump();
                AudioManager.PlayOneShotRandom(_vehicle.audioClipsJump);
                AudioManager.PlayOneShotRandom(_vehicle.audioClipsNeigh);

                Transform sfxJump = GameObject.Instantiate(SfxManager.instance.sfxJump);
                float terrainPositionY = Terrain2D.GetTerrain2D().GetHeight(_player.transform.position.x);
                sfxJump.position = new Vector3(_player.transform.position.x - 0.5f, terrainPositionY + 1f, 0f);

                EventManager.instance.onVehicleJump.Invoke();

                _elapsedJump = 0f;

                _player.TryBulletTime();
            }
            else if (_elapsedJump > 0.25f)
            {
                // Waiting 0.25 s keeps the run animation from replacing the jump animation on
                // frames just after takeoff, where the horse may still be reported on the floor.
                _vehicle.horse.PlayAnimationRun();
            }
        }

        UpdateVelocityX();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        _vehicle.trunkAnimator.PauseAnimator();
    }

    private void UpdateAnimations(Mambo mambo)
    {
        mambo.body.animationHelper.PlayAnimationLegsRide();
    }

    private void UpdateVelocityX()
    {
        float newVelocity = _vehicle.autoMovementVelocityX;
        if (_vehicle.onFloor)
        {
            if (ScreenTouchManager.instance.IsTouchingScreen())
            {
                newVelocity += Time.deltaTime * _vehicle.acceleration;
            }
            else
            {
                newVelocity += Time.deltaTime * _vehicle.decceleration;
            }
            // The clamp applies only on the floor, so in the air the speed from takeoff is kept.
            newVelocity = Mathf.Clamp(newVelocity, _vehicle.autoMovementMinVelocityX, _vehicle.autoMovementMaxVelocityX);
        }

        if (newVelocity > 0f)
        {
            // Within 0.05 of the edge being approached, the stored speed becomes 0. For example,
            // maxPositionX 8, x 7.97 and speed 2 gives 0.
            if (Mathf.Abs(_player.transform.position.x - _vehicle.maxPositionX) < 0.05f)
            {
                newVelocity = 0f;
            }
        }
        else if (newVelocity < 0f)
        {
            if (Mathf.Abs(_player.transform.position.x - _vehicle.minPositionX) < 0.05f)
            {
                newVelocity = 0f;
            }
        }
        _vehicle.autoMovementVelocityX = newVelocity;
    }
}
