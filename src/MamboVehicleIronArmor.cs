/*
 * Makes the player ride a flying armour: while it is enabled, the body is hidden and the rigidbody
 * is kinematic and still. The grenade button charges a laser beam, and each finished charge spends
 * one grenade and spawns a gun. Each frame the thruster grows while the screen is held. Splashes
 * spawn when the player is near the water surface. Once health reaches exactly 0 and no charge is
 * pending, the player returns to the on-foot vehicle. Hits reduce health and add a tint, brief
 * bullet time and a small camera shake.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MamboVehicleIronArmor : MamboVehicle
{
    [Header("Vehicle Iron Armor")]
    public HealthBar healthBar;

    public Magazine magazine;
    public GrenadeSlot grenadeSlot;
    public Gun gunPrefab;
    public float gunRotationSpeed = 600f;
    public float fireRate = 0.1f;
    public float fireAngleDispersion = 5f;
    public Transform sfxBurstPrefab;

    public Transform laserBeamCharge;
    public AudioClip audioClipLaserBeamCharge;

    public float acceleration;
    public float decceleration;

    public Sprite[] aimingSprites;
    public Sprite[] flyUpSprites;
    public Sprite[] flyDownSprites;
    public Sprite idleSprite;

    public SpriteRenderer bodySpriteRenderer;
    public Transform thruster;

    public AudioClip audioClipChangeHeight;
    public AudioClip audioClipOnGunFire;
    public List<AudioClip> audioClipOnHit;

    public Transform sfxSplatterPrefab;
    /// <summary>
    /// Time since the last splash; it resets only when a splash is spawned.
    /// </summary>
    private float _elapsedSplatter;

    public Vector2[] gunOffsets;

    protected override void Start()
    {
        // The array is rebuilt on each Start, so any 16 offsets set in the inspector are replaced
        // by these.
        gunOffsets = new Vector2[16];
        gunOffsets[0] = new Vector2(0.936f, -0.181f);
        gunOffsets[1] = new Vector2(0.779f, -0.434f);
        gunOffsets[2] = new Vector2(0.672f, -0.631f);
        gunOffsets[3] = new Vector2(0.304f, -0.721f);
        gunOffsets[4] = new Vector2(0.079f, -0.729f);
        gunOffsets[5] = new Vector2(-0.151f, -0.673f);
        gunOffsets[6] = new Vector2(-0.41f, -0.62f);
        gunOffsets[7] = new Vector2(-0.57f, -0.418f);
        gunOffsets[8] = new Vector2(-0.68f, -0.112f);
        gunOffsets[9] = new Vector2(-0.587f, 0.3f);
        gunOffsets[10] = new Vector2(-0.379f, 0.394f);
        gunOffsets[11] = new Vector2(-0.098f, 0.515f);
        gunOffsets[12] = new Vector2(0.104f, 0.515f);
        gunOffsets[13] = new Vector2(0.292f, 0.495f);
        gunOffsets[14] = new Vector2(0.522f, 0.339f);
        gunOffsets[15] = new Vector2(0.789f, 0.242f);
    }

    void OnEnable()
    {
        player.body.gameObject.SetActive(false);
        player.rigidBody.isKinematic = true;
        player.rigidBody.velocity = Vector2.zero;

        // This listener is paired with the removal in OnDisable, so only an enabled armour answers
        // the grenade button.
        EventManager.instance.onGrenadeButtonClick.AddListener(FireLaserBeam);

        // The grenade slot is refilled each time the armour is enabled.
        grenadeSlot.numGrenades = grenadeSlot.maxGrenades;
    }

    void OnDisable()
    {
        player.rigidBody.isKinematic = false;
        player.body.gameObject.SetActive(true);

        EventManager.instance.onGrenadeButtonClick.RemoveListener(FireLaserBeam);
    }

    protected override void Update()
    {
        base.Update();

        // The thruster scale is read from x and written back uniformly. It changes by 2 per
        // second, so growing from 1 to 3 takes one second of touching.
        float scale = thruster.transform.localScale.x;

        if (ScreenTouchManager.instance.IsTouchingScreen())
        {
            scale += Time.deltaTime * 2f;
        }
        else
        {
            scale -= Time.deltaTime * 2f;
        }

        scale = Mathf.Clamp(scale, 1f, 3f);

        thruster.transform.localScale = Vector3.one * scale;

        float waterHeight = Water2D.GetWater2D().waterHeight;

        _elapsedSplatter += Time.deltaTime;
        // At most one splash per 0.1 s, and only while not moving backwards and within 2 units of
        // the water height.
        if (_elapsedSplatter > 0.1f)
        {
            if (velocity.x >= 0)
            {
                if (Mathf.Abs(player.transform.position.y - waterHeight) < 2f)
                {
                    _elapsedSplatter = 0f;
                    Transform splatter = GameObject.Instantiate(sfxSplatterPrefab);
                    float positionX = player.transform.position.x - 1f;
                    splatter.position = new Vector3(positionX, waterHeight - 0.25f, 0f);
                    // Splash size follows the thruster. For example, scale 3 times a random
                    // 0.4–0.6 gives 1.2–1.8 times the prefab scale.
                    splatter.localScale *= scale * UnityEngine.Random.Range(0.4f, 0.6f);
                }
            }
        }
        // A charge still in progress delays the switch to on foot, so a pending beam can finish
        // first.
        if (healthBar.health == 0 && !laserBeamCharge.gameObject.activeSelf)
        {
            player.ChangeVehicle(VehicleData.Type.OnFoot);
        }
    }

    public void FireLaserBeam()
    {
        if (grenadeSlot.numGrenades > 0)
        {
            // An active charge blocks new clicks, so presses during the 0.5 s charge neither stack
            // nor spend grenades.
            if (!laserBeamCharge.gameObject.activeSelf)
            {
                laserBeamCharge.gameObject.SetActive(true);

                // Stops any running tween on this transform before the scale is reset to 30 and
                // shrunk to zero.
                laserBeamCharge.DOKill();

                laserBeamCharge.localScale = Vector3.one * 30f;
                laserBeamCharge.DOScale(Vector3.zero, 0.5f).OnComplete(LaserBeamChargeDidFinish);

                //Audio Manager
                AudioManager.instance.gameSource.PlayOneShot(audioClipLaserBeamCharge);
            }
        }
    }

    private void LaserBeamChargeDidFinish()
    {
        // The grenade is spent only when the charge tween completes, not when the button is
        // pressed.
        grenadeSlot.numGrenades--;

        laserBeamCharge.gameObject.SetActive(false);

        Gun laserBeam = GameObject.Instantiate(grenadeSlot.data.gun);
        laserBeam.transform.position = laserBeamCharge.position;

        // Fire power is grenade power scaled by the stage multiplier as a percentage and rounded.
        // For example, 50 × 200 / 100 = 100.
        laserBeam.firePower = Mathf.RoundToInt((float)grenadeSlot.data.GetCurrentStats().grenadePower.value * (float)GameManager.instance.stage.GetEnemyHealthMultiplier(PlayerStats.instance.GetEquippedDPS()) / 100f);

        AudioManager.instance.gameSource.PlayOneShot(grenadeSlot.data.audioClipOnFire);
    }

    public override HealthBar GetHealthBar()
    {
        return healthBar;
    }

    public override Magazine GetMagazine()
    {
        return player.body.magazine;
    }

    public override GrenadeSlot GetGrenadeSlot()
    {
        return grenadeSlot;
    }

    public override void DidHit(Gun gun)
    {
        AudioManager.PlayOneShotRandom(audioClipOnHit);

        healthBar.health -= gun.firePower;

        player.HitTint();

        GameManager.instance.EnableBulletTime(0.1f, false);
        GameCamera.instance.SmallShake();
    }
}
