/*
 * Runs the jetski dive, moving the player by hand instead of by physics. Vertical speed starts at
 * -12 and rises by 20 per second, and the body tilts toward the direction of movement. The state
 * splashes and triggers "run" once both colliders are above the water while rising and the vehicle
 * is not flagged on water. On exit, physics resumes with 60% of the final vertical speed.
 */
using UnityEngine;

public class MamboStateJetskiDive : MamboStateJetskiMachineBehaviour
{
    /// <summary>
    /// Starts at -12 and rises by 20 per second, so it turns upward after 0.6 s.
    /// </summary>
    private float _velocityY;
    private Vector2 _previousPosition;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        _player.canAdquireShootingTargets = false;
        // A static body keeps physics from moving the player. Position is written directly in
        // OnStateUpdate.
        _player.rigidBody.bodyType = RigidbodyType2D.Static;
        _velocityY = -12f;
        _previousPosition = _player.transform.position;
        // Keeps forward speed between 50% and 80% of max during the dive. A max of 10 gives a
        // range of 5 to 8.
        _vehicle.autoMovementVelocityX = Mathf.Clamp(_vehicle.autoMovementVelocityX, _vehicle.autoMovementMaxVelocityX * 0.5f, _vehicle.autoMovementMaxVelocityX * 0.8f);

        UpdateAnimations(_player);

        this.Splash();

        _vehicle.trunkAnimator.ResumeAnimator();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        UpdateAnimations(_player);

        this.UpdateVelocityY();

        Vector3 position = _player.transform.position;
        position.y += _velocityY * Time.deltaTime;
        _player.transform.position = position;

        // Update rotation based on movement direction
        Vector2 movement = (Vector2)position - _previousPosition;
        // The tilt comes from this frame's movement and is clamped to ±45 degrees, so a steep dive
        // or rise does not tip the body further.
        float angle = Mathf.Clamp(-Vector2.right.AngleSigned(movement.normalized), -45f, 45f);
        _player.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
        _previousPosition = position;

        Vector2 frontPosition = (Vector2)_vehicle.frontCollider.transform.position + _vehicle.frontCollider.offset;
        Vector2 rearPosition = (Vector2)_vehicle.rearCollider.transform.position + _vehicle.rearCollider.offset;
        bool isFrontWaterHeight = frontPosition.y > Water2D.GetWater2D().GetHeight(frontPosition.x);
        bool isRearWaterHeight = rearPosition.y > Water2D.GetWater2D().GetHeight(rearPosition.x);

        // Requiring _velocityY above 0 keeps the check from firing while still heading down after
        // entry.
        if (!_vehicle.onWater && isFrontWaterHeight && isRearWaterHeight && _velocityY > 0f)
        {
            this.Splash();
            animator.SetTrigger("run");
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        _player.canAdquireShootingTargets = true;
        _player.rigidBody.bodyType = RigidbodyType2D.Dynamic;
        // Physics takes over with 60% of the current vertical speed, so 8 becomes 4.8.
        _player.rigidBody.velocity = new Vector2(_player.rigidBody.velocity.x, _velocityY * 0.6f);
    }

    private void UpdateVelocityY()
    {
        _velocityY += Time.deltaTime * 20f;
    }

    private void Splash()
    {
        Transform splashInstance = Instantiate(SfxManager.instance.compositeWaterSplashSmall);
        float height = Water2D.GetWater2D().GetHeight(_player.transform.position.x);
        splashInstance.position = new Vector3(_player.transform.position.x, height, 0f);
    }
}
