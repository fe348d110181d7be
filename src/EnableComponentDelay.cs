/*
 * Enables the assigned MonoBehaviour delay seconds of scaled time after Start; component must be
 * set, as it is not null-checked.
 */
using System.Collections;
using UnityEngine;

public class EnableComponentDelay : MonoBehaviour
{
    public MonoBehaviour component = null;
    public float delay = 1.0f;

    void Start()
    {
        StartCoroutine(EnableComponent());
    }

    IEnumerator EnableComponent()
    {
        yield return new WaitForSeconds(delay);
        component.enabled = true;
    }
}
