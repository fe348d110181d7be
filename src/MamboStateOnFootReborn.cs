using UnityEngine;

/// <summary>
/// Second chance taken: play resumes with full health, and the player stays invulnerable for
/// INVULNERABLE_TIME before running on.
/// </summary>
public class MamboStateOnFootReborn : MamboStateOnFootMachineBehaviour
{
    private const float INVULNERABLE_TIME = 2f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        _animationTime = INVULNERABLE_TIME;
        _player.transform.rotation = Quaternion.identity;
        _player.isInvulnerable = true;
        _vehicle.healthBar.gameObject.SetActive(true);
        _vehicle.healthBar.health = _vehicle.healthBar.maxHealth;
        _vehicle.healthBar.UpdateBars();
        _vehicle.gunCollider.enabled = true;

        GameManager.instance.Reborn();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _player.isInvulnerable = false;
    }
}
