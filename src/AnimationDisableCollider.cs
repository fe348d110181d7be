/*
 * Each frame, turns off a collider once the base-layer animation passes a set fraction of its
 * cycle; the modulo maps looped time such as 2.4 to 0.4.
 */
using UnityEngine;

public class AnimationDisableCollider : MonoBehaviour
{
    public Animator animator;

    [Range(0f, 1f)]
    public float disablePercentage;

    public Collider2D targetCollider;

    private void Update()
    {
        float normalizedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1f;
        if (normalizedTime >= disablePercentage)
        {
            targetCollider.enabled = false;
        }
    }
}
