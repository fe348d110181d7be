/*
 * Drives a horse sprite through an Animator. Horse sets the run and jump bools, and state machine
 * behaviours on the Animator's states choose sprites by hand from its arrays. Each state fetches
 * the Horse when it is entered, so the Animator must sit on the same object as a Horse. Run loops
 * through its sprites at a rate scaled by animationSpeed, while jump plays its sprites once and
 * then holds the last.
 */
using UnityEngine;

public class Horse : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Sprite[] runSprites;
    public Sprite[] jumpSprites;
    
    public Animator animator;
    public float animationSpeed = 1.0f;

    public void PlayAnimationJump()
    {
        // Setting one bool true and the other false means the two states are never both requested.
        animator.SetBool("run", false);
        animator.SetBool("jump", true);
    }

    public void PlayAnimationRun()
    {
        animator.SetBool("run", true);
        animator.SetBool("jump", false);
    }
}

public class HorseMachineBehaviour : StateMachineBehaviour
{
    protected Horse _horse;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _horse = animator.GetComponent<Horse>();
    }
}

public class HorseStateJump : HorseMachineBehaviour
{   
    float _elapsed;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        _horse.spriteRenderer.sprite = _horse.jumpSprites[0];
        _elapsed = 0f;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        float time = 1.5f;

        _elapsed += Time.deltaTime;

        // This value is not wrapped, so the jump does not loop. At 1.5 per second it reaches the
        // last sprite after about 0.67 s and stays there.
        float repeatedTime = _elapsed * time;

        int selectedIndex = Mathf.FloorToInt(Mathf.Lerp(0f, _horse.jumpSprites.Length - 1, repeatedTime));
        selectedIndex = Mathf.Clamp(selectedIndex, 0, _horse.jumpSprites.Length - 1);
        _horse.spriteRenderer.sprite = _horse.jumpSprites[selectedIndex];
    }
}

public class HorseStateRun : HorseMachineBehaviour
{   
    float _elapsed;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        _elapsed = 0f;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Two cycles per second at an animationSpeed of 1.
        float time = 2.0f * _horse.animationSpeed;

        _elapsed += Time.deltaTime * time;

        float repeatedTime = Mathf.Repeat(_elapsed, 1f);

        // Each sprite gets an equal share of the cycle; e.g. 4 sprites, t=0.9 gives floor(3.6)=3.
        int selectedIndex = Mathf.FloorToInt(Mathf.Lerp(0f, _horse.runSprites.Length, repeatedTime));
        selectedIndex = Mathf.Clamp(selectedIndex, 0, _horse.runSprites.Length - 1);
        _horse.spriteRenderer.sprite = _horse.runSprites[selectedIndex];
    }
}
