/*
 * Enables colliderToEnable delay seconds of scaled game time after Start; if no collider is
 * assigned, nothing happens.
 */
using System.Collections;
using UnityEngine;

public class EnableColliderDelay : MonoBehaviour
{
    public Collider2D colliderToEnable = null;
    public float delay = 1.0f;

    void Start()
    {
        StartCoroutine(EnableCoroutine());
    }

    IEnumerator EnableCoroutine()
    {
        yield return new WaitForSeconds(delay);
        if (colliderToEnable != null)
        {
            colliderToEnable.enabled = true;
        }
    }
}
