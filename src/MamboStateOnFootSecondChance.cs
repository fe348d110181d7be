using UnityEngine;

/// <summary>
/// After the fatal hit, once per stage: time slows to a stop while the second-chance offer is
/// shown. Refusing leads on to the die state, accepting to the reborn state. When the chance was
/// already used, it leads straight on to die.
/// </summary>
public class MamboStateOnFootSecondChance : MamboStateOnFootMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        GameManager gameManager = GameManager.instance;
        if (gameManager.diedOnce)
        {
            animator.SetTrigger("die");
            return;
        }
        gameManager.diedOnce = true;
        gameManager.SecondChance();
        CanvasHUD.GetHUD().secondChanceHUD.gameObject.SetActive(true);
    }
}
