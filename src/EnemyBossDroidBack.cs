/*
 * Return phase of the droid boss: it walks toward horizontalStayMovement.movementX while the front
 * arm points straight up. The mortar fires first after 2 s and then every 1 to 1.5 s. Once the
 * boss reaches that x, the state sets the "aim" trigger.
 */
using UnityEngine;

public class EnemyBossDroidBack : StateMachineBehaviour
{
    private EnemyBossDroid _droid;
    private float _targetX;
    private float _elapsedBurst = 0.0f;
    private float _nextBurst;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _droid = animator.GetComponent<EnemyBossDroid>();
        _targetX = _droid.horizontalStayMovement.movementX;
        _droid.transform.rotation = Quaternion.identity;
        _droid.skeletonAnimation.loop = true;
        _droid.skeletonAnimation.AnimationName = "walking";
        _elapsedBurst = 0.0f;
        _nextBurst = 2.0f;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _droid.AimToPosition((Vector2) animator.transform.position + Vector2.up * 4.0f, false);

        _elapsedBurst += Time.deltaTime;
        if (_elapsedBurst >= _nextBurst)
        {
            _droid.weaponSourceMortar.FireOneBurst(false);
            _elapsedBurst = 0.0f;
            CalcNextBurst();
        }

        Vector3 pos = _droid.transform.position;
        // MoveTowards never overshoots, so x ends exactly on the target and the check below holds
        // from either side.
        pos.x = Mathf.MoveTowards(pos.x, _targetX, Time.deltaTime * 2.5f);
        _droid.transform.position = pos;

        if (pos.x <= _targetX)
        {
            animator.SetTrigger("aim");
        }
    }

    private void CalcNextBurst()
    {
        _nextBurst = Random.Range(1.0f, 1.5f);
    }
}
