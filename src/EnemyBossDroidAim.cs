/*
 * Aim phase of the droid boss: each frame both arms track the player. The machine gun fires three
 * bursts at random intervals of 2 to 3.5 s. The fourth time the timer runs out, the state sets the
 * "jump" trigger instead of firing.
 */
using UnityEngine;

public class EnemyBossDroidAim : StateMachineBehaviour
{
    private EnemyBossDroid _droid;
    private int _numBursts = 0;
    private float _elapsedBurst = 0.0f;
    private float _nextBurst;
    private bool _warned = false;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _droid = animator.GetComponent<EnemyBossDroid>();
        _numBursts = 0;
        _elapsedBurst = 0.0f;
        _warned = false;
        CalcNextBurst();
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _droid.AimToPosition(Mambo.GetPlayer().transform.position);
        
        _elapsedBurst += Time.deltaTime;
        if (_elapsedBurst >= _nextBurst)
        {
            if (_numBursts >= 3)
            {
                animator.SetTrigger("jump");
            }
            else
            {
                _droid.weaponSourceMachineGun.FireOneBurst(false);
                _elapsedBurst = 0.0f;
                _warned = false;
                CalcNextBurst();
            }
            ++_numBursts;
        }
        else if (!_warned && _numBursts < 3 && _elapsedBurst >= _nextBurst - 1.0f)
        {
            _warned = true;
            _droid.WarnAttack();
        }
    }

    private void CalcNextBurst()
    {
        _nextBurst = Random.Range(2.0f, 3.5f);
    }
}
