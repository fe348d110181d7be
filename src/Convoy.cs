/*
 * Escorted vehicle that enters from the left once the game starts, eases in, then keeps drifting
 * to random x positions until gunfire empties its health bar. Start seeds a System.Random from the
 * stage seed and launches EntryCoroutine. EntryCoroutine creates the HUD health bar and then
 * starts MoveCoroutine. GunHit reads that health bar, so it relies on the entry having run, and it
 * feeds the remaining percentage to effectSpawner. When health reaches zero the convoy is replaced
 * by destruction effects and a spawned enemy gun.
 */
using SmartLocalization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Convoy : PlayerExtension
{
    [Header("Convoy")]
    public DamageEffectSpawner effectSpawner;
    public List<Transform> onDestroyEffectPrefabs = new List<Transform>();
    public Gun onDestroyGunPrefab;

    private HealthBar _healthBar;

    /// <summary>
    /// Seeded from the stage seed, so the same stage gives the same sequence of drift targets.
    /// </summary>
    private System.Random _randomGen;

    private void Start()
    {
        _randomGen = new System.Random(GameManager.instance.stage.GetRandomSeed());

        // Starts at x -4, one unit above the highest terrain point, before easing in.
        transform.position = new Vector3(-4.0f, Terrain2D.GetTerrain2D().terrainMaxHeight + 1.0f, 0.0f);
        StartCoroutine(EntryCoroutine());
    }

    void OnDisable()
    {
        StopCoroutine(EntryCoroutine());
        StopCoroutine(MoveCoroutine());
    }

    private IEnumerator EntryCoroutine()
    {
        // Wait until the game is started (prevent all the stuff to move before the title disapear)
        while (!GameManager.instance.IsGameStarted())
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        // Create health bar
        _healthBar = Instantiate<HealthBar>(EntityManager.instance.playerExtensionHealthBar);
        _healthBar.transform.SetParent(GameObject.FindGameObjectWithTag("InGameHUDContainer").transform, false);

        _healthBar.GetComponent<HealthBarSlider>().SetText(LanguageManager.Instance.GetTextValue("PlayerExtensionConvoy"));
        // With maxHealth 1, a single hit whose firePower is 1 or more empties the bar.
        _healthBar.maxHealth = 1;
        _healthBar.health = _healthBar.maxHealth;

        float fromX = transform.position.x;
        float toX = CameraExtension.GetOrtographicSizeWidth(GameCamera.instance.GetCamera());
        float duration = 5.0f;

        // Move intro
        float elapsed = 0.0f;
        while (elapsed < duration)
        {
            yield return null;

            // Clamping elapsed makes the last step use t = 1, so the convoy stops exactly on toX.
            elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
            float t = Easing.Sinusoidal.Out(elapsed / duration);
            Vector3 pos = transform.position;
            pos.x = Mathf.Lerp(fromX, toX, t);
            transform.position = pos;
        }

        StartCoroutine(MoveCoroutine());
    }

    private IEnumerator MoveCoroutine()
    {
        while (true)
        {
            float fromX = transform.position.x;
            // Random.Next excludes its upper bound, so with a width of 8 the bound is 13, giving
            // whole-number targets 2 to 12. If the bound falls below 2, Next throws.
            float toX = _randomGen.Next(2, (int) (CameraExtension.GetOrtographicSizeWidth(GameCamera.instance.GetCamera()) * 2.0f) - 3);
            float duration = 8.0f;

            float elapsed = 0.0f;
            while (elapsed < duration)
            {
                yield return null;

                elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
                float t = Easing.Sinusoidal.InOut(elapsed / duration);
                Vector3 pos = transform.position;
                pos.x = Mathf.Lerp(fromX, toX, t);
                transform.position = pos;
            }
        }
    }

    public override void GunHit(Gun gun)
    {
        // Ignores hits once health is zero, since Destroy takes effect only at the end of the
        // frame and more hits can still arrive.
        if (_healthBar.health > 0)
        {
            _healthBar.health = Mathf.Max(0, _healthBar.health - gun.firePower);
            _healthBar.UpdateBars();

            effectSpawner.UpdateEffects(_healthBar.GetHealthPercentage());
            if (_healthBar.health > 0)
            {
                GunHitTint();
            }
            else
            {
                foreach (Transform effect in onDestroyEffectPrefabs)
                {
                    Transform destroyEffect = Instantiate<Transform>(effect);
                    destroyEffect.position = this.transform.position;
                }

                Gun destroyGun = Instantiate<Gun>(onDestroyGunPrefab, this.transform.position, Quaternion.identity);
                destroyGun.enemyGun = true;
                Destroy(this.gameObject);
            }
        }
    }
}
