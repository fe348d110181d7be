/*
 * Animator state behaviour that sets the "fire" trigger every burstRate seconds while the player
 * can be shot, reading that rate from the EnemyWeaponSource on entry.
 */
using UnityEngine;

public class EnemyBoatInflatableIdle : StateMachineBehaviour
{
    private float _elapsed = 0.0f;
    private EnemyWeaponSource _weapon;
    private Mambo _player;
    private float _burstRate;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _elapsed = 0.0f;
        _weapon = animator.GetComponent<EnemyWeaponSource>();
        _player = Mambo.GetPlayer();
        _burstRate = _weapon.burstRate;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // While the player cannot be shot the timer pauses rather than resets.
        if (_player.canBeShot)
        {
            _elapsed += Time.deltaTime;
            if (_elapsed >= _burstRate)
            {
                _elapsed = 0.0f;
                animator.SetTrigger("fire");
            }
        }
    }
}
