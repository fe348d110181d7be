/*
 * Shows a tutorial shooter: it grows from zero scale, and after 2 seconds activates gunSource and
 * spawns tutorialGunPrefab there. After 2 more seconds it shrinks back to zero and destroys its
 * GameObject once that tween completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class EnemyTutorialShooter : MonoBehaviour
{
    public Transform tutorialGunPrefab;
    public Transform gunSource;

    void Awake()
    {
        // Zeroed in Awake so the object is hidden until Start's scale-in tween begins.
        transform.localScale = Vector3.zero;
    }

    void Start()
    {
        transform.DOScale(Vector3.one, .3f).SetEase(Ease.OutQuad);
        StartCoroutine(Shoot());
    }

    IEnumerator Shoot()
    {
        yield return new WaitForSeconds(2.0f);

        gunSource.gameObject.SetActive(true);

        Transform tutorialGun = Instantiate(tutorialGunPrefab);
        tutorialGun.position = gunSource.position;

        yield return new WaitForSeconds(2.0f);

        transform.DOScale(Vector3.zero, .3f).SetEase(Ease.InQuad).OnComplete(OnFinishScale);

        yield return null;
    }

    void OnFinishScale()
    {
        Destroy(gameObject);
    }
}
