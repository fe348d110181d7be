/*
 * On-foot death state. It slows auto speed and parallax to zero at fixed rates taken from their
 * values on entry over STOP_TIME. The first frame on the floor plays the die animation, dust and
 * impact sound, and raises the fail event. Exit clears invulnerability.
 */
using DG.Tweening;
using UnityEngine;

public class MamboStateOnFootDie : MamboStateOnFootMachineBehaviour
{
    private const float STOP_TIME = 0.8f;
    private float _parallaxStopFactor;
    private float _velocityStopFactor;
    private bool _dieAnimationPlayed;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        // Per-second rates that would cover the entry values in 0.8 s. Parallax 4 gives 5 per
        // second. The speed rate uses the vehicle's x velocity while the value slowed is
        // autoMovementVelocityX, so velocity 8 gives 10 per second.
        _parallaxStopFactor = _vehicle.autoParallaxSpeed / STOP_TIME;
        _velocityStopFactor = _vehicle.velocity.x / STOP_TIME;
        _dieAnimationPlayed = false;
        _player.transform.rotation = Quaternion.identity;

        _vehicle.isAutoMovementXEnabled = true;
        _vehicle.isAutoParallaxEnabled = false;
        _player.canBeShot = false;
        _player.hitEffect.Show();

        GameManager.instance.Die();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        _vehicle.autoMovementVelocityX = Mathf.MoveTowards(_vehicle.autoMovementVelocityX, 0f, Time.deltaTime * _velocityStopFactor);
        _vehicle.autoParallaxSpeed = Mathf.MoveTowards(_vehicle.autoParallaxSpeed, 0f, Time.deltaTime * _parallaxStopFactor);

        // The flag keeps these one-time effects from repeating while onFloor stays true.
        if (!_dieAnimationPlayed && _vehicle.onFloor)
        {
            _player.body.animationHelper.PlayAnimationDie();
            _dieAnimationPlayed = true;
            Instantiate(SfxManager.instance.sfxDustExplosionBig, _player.transform.position, Quaternion.identity);
            AudioManager.instance.gameSource.PlayOneShot(_vehicle.audioClipDyingImpact);
            EventManager.instance.onGameFail.Invoke();
            GameManager.instance.dieAnimationPlayed = true;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        // Clears the invulnerability set by the pre-death state.
        _player.isInvulnerable = false;
    }
}
