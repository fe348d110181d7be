/*
 * On-foot pre-death state. It makes the player invulnerable and unshootable, disables the gun
 * collider, launches the player upward at 15 with full auto speed, and plays the explosion. It
 * then restarts bullet time for 2.5 and raises the pre-death event. Each update waits for bullet
 * time to end, then triggers "die".
 */
using UnityEngine;

public class MamboStateOnFootPreDie : MamboStateOnFootMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        _player.transform.rotation = Quaternion.identity;

        _player.canBeShot = false;
        _player.isInvulnerable = true;
        _vehicle.isAutoMovementXEnabled = true;
        _vehicle.autoMovementVelocityX = _vehicle.autoMovementMaxVelocityX;
        _player.rigidBody.velocity = new Vector2(0f, 15f);
        _vehicle.gunCollider.enabled = false;
        _player.body.animationHelper.PlayAnimationExplosion();
        // Stopping first means the 2.5 period starts fresh even if bullet time was already
        // running.
        GameManager.instance.StopBulletTime();
        GameManager.instance.EnableBulletTime(2.5f, true);

        EventManager.instance.onGamePreDie.Invoke();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        if (!GameManager.instance.IsBulletTimeEnabled())
        {
            animator.SetTrigger("die");
        }
    }
}
