/*
 * Lets the player ride a motorbike. It saves and restores the rigidbody's rotation lock and
 * gravity scale around enable and disable, and uses gravity 2 while riding. Each frame it copies
 * floor contact from the terrain collider and switches to on foot at zero health. It also limits
 * tilt to ±30 degrees and raises engine pitch from 1 to 2 as the player moves right.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MamboVehicleMotorbike : MamboVehicle 
{
    [Header("Vehicle motorbike")]
    public HealthBar healthBar;
    public float acceleration;
    public float decceleration;
    public float jumpVelocityY;

    public ConstantForce2D frontWheelConstantForce;

    public Animator animator;
    public MamboTrunkAnimator trunkAnimator;

    /// <summary>
    /// A per-frame copy of terrainCollider.onFloor. onFloor returns this copy, so it reflects the
    /// state at this vehicle's last Update.
    /// </summary>
    private bool _onFloor;

    [Header("Physics")]
    public Collider2D gunCollider;
    public Rigidbody2D frontWheelRigidBody;

    public MamboTerrainCollider terrainCollider;

    [Header("Audio")]
    public AudioSource audioSourceEngine;
    public AudioClip audioClipJump;
    public List<AudioClip> audioClipsHit = new List<AudioClip>();

    private bool _rigidBodyFreezeRotation;
    private float _rigidBodyGravity;

    public bool onFloor { get { return _onFloor;  } }

    void OnEnable()
    {
        _rigidBodyFreezeRotation = player.rigidBody.freezeRotation;
        _rigidBodyGravity = player.rigidBody.gravityScale;

        player.rigidBody.freezeRotation = false;
        player.rigidBody.gravityScale = 2f;
    }

    void OnDisable()
    {
        player.rigidBody.freezeRotation = _rigidBodyFreezeRotation;
        player.rigidBody.gravityScale = _rigidBodyGravity;
    }

    protected override void Update()
    {
        base.Update();

        _onFloor = terrainCollider.onFloor;

        if (healthBar.health == 0)
        {
            player.ChangeVehicle(VehicleData.Type.OnFoot);
        }

        // Clamping the body's rotation after physics keeps the free-rotating bike from tipping
        // past 30 degrees either way.
        player.rigidBody.rotation = Mathf.Clamp(player.rigidBody.rotation, -30, 30);

        // Reaches 1 at three quarters of maxPositionX; for example, min 0 and max 8 gives full
        // pitch from x 6 on.
        float positionFactor = Mathf.InverseLerp(player.minPositionX, player.maxPositionX * 0.75f, player.transform.position.x);

        audioSourceEngine.pitch = Mathf.Lerp(1f, 2f, positionFactor);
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
