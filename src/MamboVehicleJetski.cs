/*
 * Lets the player ride a jetski. OnEnable saves the rigidbody's rotation lock and gravity scale,
 * frees rotation and sets gravity to 2. OnDisable puts both back, forces a dynamic body and lets
 * the player acquire shooting targets again. Each frame the ride ends at zero health, tilt is
 * limited to ±30 degrees, engine pitch follows screen position, and splash spawning follows water
 * contact and speed.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MamboVehicleJetski : MamboVehicle
{
    [Header("Vehicle jetski")]
    public HealthBar healthBar;
    public float acceleration;
    public float decceleration;
    public float jumpVelocityY;

    public Animator animator;
    public MamboTrunkAnimator trunkAnimator;

    public PrefabLoopSpawner splatterSpawner;

    [Header("Physics")]
    public Collider2D gunCollider;
    public Collider2D frontCollider;
    public Collider2D rearCollider;

    public MamboWaterCollider waterCollider;

    [Header("Audio")]
    public AudioSource audioSourceEngine;
    public AudioClip audioClipJump;
    public List<AudioClip> audioClipsHit = new List<AudioClip>();

    private bool _rigidBodyFreezeRotation;
    private float _rigidBodyGravity;

    public bool onWater { get { return waterCollider.onWater;  } }

    void OnEnable()
    {
        // These saved values are only valid after OnEnable, so OnDisable must not run first.
        _rigidBodyFreezeRotation = player.rigidBody.freezeRotation;
        _rigidBodyGravity = player.rigidBody.gravityScale;

        player.rigidBody.freezeRotation = false;
        player.rigidBody.gravityScale = 2f;
    }

    void OnDisable()
    {
        player.rigidBody.freezeRotation = _rigidBodyFreezeRotation;
        player.rigidBody.gravityScale = _rigidBodyGravity;

        player.rigidBody.bodyType = RigidbodyType2D.Dynamic;

        player.canAdquireShootingTargets = true;

        trunkAnimator.PauseAnimator();
    }

    protected override void Update()
    {
        base.Update();

        if (healthBar.health == 0)
        {
            player.ChangeVehicle(VehicleData.Type.OnFoot);
        }

        player.rigidBody.rotation = Mathf.Clamp(player.rigidBody.rotation, -30, 30);

        // InverseLerp clamps to 0..1, so pitch peaks at three quarters of maxPositionX. For
        // example, with min 0 and max 8, x 3 gives factor 0.5 and pitch 1.5, and any x at or
        // beyond 6 gives pitch 2.
        float positionFactor = Mathf.InverseLerp(player.minPositionX, player.maxPositionX * 0.75f, player.transform.position.x);

        audioSourceEngine.pitch = Mathf.Lerp(1f, 2f, positionFactor);

        splatterSpawner.gameObject.SetActive(waterCollider.onWater);
        // Higher speed shortens the spawner's loopTime, from 0.2 at minimum speed to 0.05 at
        // maximum.
        splatterSpawner.loopTime = Mathf.Lerp(0.2f, 0.05f, Mathf.InverseLerp(autoMovementMinVelocityX, autoMovementMaxVelocityX, autoMovementVelocityX));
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
        return player.body.grenadeSlot;
    }

    public override void DidHit(Gun gun)
    {
        AudioManager.PlayOneShotRandom(audioClipsHit);

        healthBar.health -= gun.firePower;

        player.HitTint();

        GameManager.instance.EnableBulletTime(0.1f, false);
        GameCamera.instance.SmallShake();
    }
}
