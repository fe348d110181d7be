/*
 * Schedules destruction of this object, or its parent when flagged, after the current base-layer
 * animation state's length plus an extra delay.
 */
using UnityEngine;

public class AnimationAutoDestroy : MonoBehaviour
{
    public float delay;
    public bool destroyParentInstead;

    private void Start()
    {
        GameObject go;
        if (destroyParentInstead)
        {
            go = transform.parent.gameObject;
        }
        else
        {
            go = gameObject;
        }
        Destroy(go, GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length + delay);
    }
}
