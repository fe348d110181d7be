/*
 * Motorbike riding state: the player can be shot. While on the floor, swiping up jumps: it sets
 * vertical velocity, keeps speed at least 30% of max, lifts the front wheel, plays sound and dust,
 * raises the jump event and calls TryBulletTime. On exit the trunk animator is paused. Each frame,
 * touch changes horizontal speed while on the floor, the speed is zeroed near position bounds, and
 * the front wheel force is switched.
 */
using UnityEngine;

public class MamboStateMotorbikeRun : MamboStateMotorbikeMachineBehaviour
{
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

        UpdateAnimations(_player);

        if (_vehicle.onFloor && ScreenTouchManager.instance.UseSwipeUp())
        {
            _player.rigidBody.velocity = new Vector2(0f, _vehicle.jumpVelocityY);
            _vehicle.autoMovementVelocityX = Mathf.Max(_vehicle.autoMovementVelocityX, _vehicle.autoMovementMaxVelocityX * 0.3f);
            // The front wheel gets 35% of the jump velocity, so a jump of 10 gives it 3.5.
            _vehicle.frontWheelRigidBody.velocity = new Vector2(0f, _vehicle.jumpVelocityY * 0.35f);

            AudioManager.instance.gameSource.PlayOneShot(_vehicle.audioClipJump);

            Transform sfxInstance = Instantiate(SfxManager.instance.sfxJump);
            float height = Terrain2D.GetTerrain2D().GetHeight(_player.transform.position.x);
            // Dust is placed half a unit behind the player and one unit above the terrain surface.
            sfxInstance.position = new Vector3(_player.transform.position.x - 0.5f, height + 1f, 0f);

            EventManager.instance.onVehicleJump.Invoke();

            _player.TryBulletTime();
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
        float velocityX = _vehicle.autoMovementVelocityX;
        // Off the floor, speed is carried over unchanged and not clamped.
        if (_vehicle.onFloor)
        {
            if (ScreenTouchManager.instance.IsTouchingScreen())
            {
                velocityX += Time.deltaTime * _vehicle.acceleration;
            }
            else
            {
                velocityX += Time.deltaTime * _vehicle.decceleration;
            }

            velocityX = Mathf.Clamp(velocityX, _vehicle.autoMovementMinVelocityX, _vehicle.autoMovementMaxVelocityX);
        }

        // Speed is zeroed when within 0.05 of the bound it is moving toward. This check runs even
        // in the air.
        if (velocityX > 0f)
        {
            if (Mathf.Abs(_player.transform.position.x - _vehicle.maxPositionX) < 0.05f)
            {
                velocityX = 0f;
            }
        }
        else if (velocityX < 0f)
        {
            if (Mathf.Abs(_player.transform.position.x - _vehicle.minPositionX) < 0.05f)
            {
                velocityX = 0f;
            }
        }

        _vehicle.autoMovementVelocityX = velocityX;

        // Evaluated after the edge check, so speed zeroed at the max bound also turns the front
        // wheel force off.
        _vehicle.frontWheelConstantForce.enabled = _vehicle.onFloor && ScreenTouchManager.instance.IsTouchingScreen() && velocityX > 0f;
    }
}
