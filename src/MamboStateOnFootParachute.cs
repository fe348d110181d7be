/*
 * On-foot parachute entry state. It places the player at (-4, 9) and moves it at 6 units per
 * second along a straight line toward a terrain point ahead. A looping tween swings it between +10
 * and -10 degrees. On reaching the floor it triggers "land". Exit restores physics and auto
 * movement, tints and fades the parachute before destroying it, and stops the swing.
 */
using DG.Tweening;
using UnityEngine;

public class MamboStateOnFootParachute : MamboStateOnFootMachineBehaviour
{
    private const float velocityX = 6f;

    private Vector2 _direction;
    private Sequence _pendulumSequence;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        _player.canBeShot = false;
        _player.body.animationHelper.PlayAnimationParachute();

        Terrain2D terrain = Terrain2D.GetTerrain2D();
        // The landing target x is 1.3 times the camera-derived width, with its y taken from the
        // terrain at that x.
        float endX = CameraExtension.GetOrtographicSizeWidth(Camera.main) * 1.3f;
        float endY = terrain.GetHeight(endX);
        _player.transform.position = new Vector3(-4f, 9f, 0f);
        // The direction is computed once on entry. The descent is then a straight line at constant
        // speed.
        _direction = (new Vector2(endX, endY) - (Vector2)_player.transform.position).normalized;
        _player.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 10f));

        // Each half swing takes 1 s, and SetLoops(-1) repeats forever, so the sequence has to be
        // killed on exit.
        _pendulumSequence = DOTween.Sequence()
            .Append(_player.transform.DOLocalRotate(new Vector3(0f, 0f, -10f), 1f))
            .Append(_player.transform.DOLocalRotate(new Vector3(0f, 0f, 10f), 1f))
            .SetLoops(-1);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        if (_vehicle.onFloor)
        {
            animator.SetTrigger("land");
        }
        else
        {
            Vector3 position = _player.transform.position;
            position += (Vector3)_direction * Time.deltaTime * velocityX;
            _player.transform.position = position;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _player.rigidBody.isKinematic = false;
        _vehicle.isAutoMovementXEnabled = true;
        _vehicle.isAutoParallaxEnabled = true;

        _vehicle.autoMovementVelocityX = 4.5f;

        _vehicle.parachute.color = new Color(1f, 0.25f, 0f);
        _vehicle.parachute.material = SfxManager.instance.materialEnemyDestroyed;
        // The parachute is destroyed by callback after the 0.3 s fade. It is not destroyed
        // immediately, so the fade stays visible.
        _vehicle.parachute.DOFade(0f, 0.3f).OnComplete(DestroyParachute);

        // The tween is killed before the rotation reset so the running sequence cannot overwrite
        // it.
        _pendulumSequence.Kill();
        _player.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    private void DestroyParachute()
    {
        Destroy(_vehicle.parachute.gameObject);
    }
}
