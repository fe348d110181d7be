using UnityEngine;

/// <summary>
/// Victory on the goal base: the world stops, the victory animation plays and the stage is won;
/// the victory screen opens when the animation ends.
/// </summary>
public class MamboStateOnFootVictory : MamboStateOnFootMachineBehaviour
{
    private bool _victoryHUDShown;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        _player.canBeShot = false;
        _player.isInvulnerable = true;
        _vehicle.isAutoMovementXEnabled = false;
        _vehicle.isAutoParallaxEnabled = false;
        // A parallax speed of 0 stops the terrain, water and backdrop.
        _vehicle.autoParallaxSpeed = 0f;
        _vehicle.trunkAnimator.PauseAnimator();
        _animationTime = _player.body.animationHelper.PlayAnimationVictory();
        _victoryHUDShown = false;

        GameManager.instance.Victory();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        if (!_victoryHUDShown && _currentAnimationTime > _animationTime)
        {
            CanvasHUD.GetHUD().victoryHUD.gameObject.SetActive(true);
            _victoryHUDShown = true;
        }
    }
}
