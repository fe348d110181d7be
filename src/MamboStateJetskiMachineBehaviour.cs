/*
 * Base for jetski states. It caches the vehicle cast after the shared setup, plays the riding legs
 * animation, and adjusts horizontal auto speed. Touching accelerates and releasing adds
 * decceleration, with the result clamped to min and max only while on water; in the air the speed
 * is carried over. Speed is zeroed when within 0.05 of the bound it is moving toward.
 */
using UnityEngine;

public class MamboStateJetskiMachineBehaviour : MamboStateMachineBehaviour
{
    protected MamboVehicleJetski _vehicle;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        _vehicle = (MamboVehicleJetski)_player.vehicle;
    }

    protected void UpdateAnimations(Mambo mambo)
    {
        mambo.body.animationHelper.PlayAnimationLegsRide();
    }

    protected void UpdateVelocityX()
    {
        float velocityX = _vehicle.autoMovementVelocityX;
        if (_vehicle.onWater)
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

        // The edge check runs even in the air. With maxPositionX at 5, moving right from x 4.97
        // stops.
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
    }
}
