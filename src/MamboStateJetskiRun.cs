/*
 * Jetski riding state: the player can be shot. While on water, swiping up jumps and swiping down
 * triggers "dive". Horizontal speed is updated every frame through the base class.
 */
using UnityEngine;

public class MamboStateJetskiRun : MamboStateJetskiMachineBehaviour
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

        if (_vehicle.onWater)
        {
            if (ScreenTouchManager.instance.UseSwipeUp())
            {
                // Rigidbody x is set to 0. The horizontal speed these states manage lives in
                // autoMovementVelocityX, which is raised below.
                _player.rigidBody.velocity = new Vector2(0f, _vehicle.jumpVelocityY);
                // A jump keeps at least 30% of max speed, so a max of 10 gives at least 3.
                _vehicle.autoMovementVelocityX = Mathf.Max(_vehicle.autoMovementVelocityX, _vehicle.autoMovementMaxVelocityX * 0.3f);
                _player.rigidBody.angularVelocity = 30f;
                AudioManager.instance.gameSource.PlayOneShot(_vehicle.audioClipJump);

                // The splash is placed on the water surface half a unit behind the player.
                Transform splashInstance = Instantiate(SfxManager.instance.compositeWaterSplashSmall);
                float height = Water2D.GetWater2D().GetHeight(_player.transform.position.x);
                splashInstance.position = new Vector3(_player.transform.position.x - 0.5f, height, 0f);

                EventManager.instance.onVehicleJump.Invoke();
            }
            else if (ScreenTouchManager.instance.UseSwipeDown())
            {
                animator.SetTrigger("dive");
            }
        }

        UpdateVelocityX();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
    }
}
