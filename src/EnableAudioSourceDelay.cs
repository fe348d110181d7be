/*
 * Enables the assigned AudioSource delay seconds of scaled time after Start; source must be set,
 * as it is not null-checked.
 */
using System.Collections;
using UnityEngine;

public class EnableAudioSourceDelay : MonoBehaviour
{
    public AudioSource source = null;
    public float delay = 1.0f;

    void Start()
    {
        StartCoroutine(EnableComponent());
    }

    IEnumerator EnableComponent()
    {
        yield return new WaitForSeconds(delay);
        source.enabled = true;
    }
}
