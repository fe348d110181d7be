/*
 * Controls the player on foot. Health, speed range, double jump and parallax speed come from the
 * equipped stats. Jumps set vertical velocity and the auto-move speed, and a flip follows vertical
 * velocity until landing. While the run animation plays on the floor, a looping body bob, running
 * dust and step sounds scale with screen position. Game events map to animator triggers, and a
 * fatal hit triggers "preDie" instead of the usual hit feedback.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MamboVehicleOnFoot : MamboVehicle
{
    [Header("Vehicle On Foot")]
    public HealthBar healthBar;
    public float acceleration;
    public float decceleration;
    public float jumpVelocityY;
    public bool canDoubleJump;
    public Animator animator;
    public MamboTrunkAnimator trunkAnimator;

    public SpriteRenderer parachute;

    public SpriteRenderer runningDust1;
    public SpriteRenderer runningDust2;

    private Sequence _bodyJogSequence;

    public bool rotateOnJump;
    public bool rotateJumpCW;

    private bool _onFloor;

    [Header("Physics")]
    public Collider2D gunCollider;

    public MamboTerrainCollider terrainCollider;

    [Header("Audio")]
    public AudioSource audioSourceSteps;
    public AudioClip audioClipLanding;
    public AudioClip audioClipFastFall;
    public AudioClip audioClipDyingImpact;
    public List<AudioClip> audioClipsJump = new List<AudioClip>();
    public List<AudioClip> audioClipsRoll = new List<AudioClip>();
    public List<AudioClip> audioClipsHit = new List<AudioClip>();

    public bool onFloor { get { return _onFloor;  } }

    public bool canRun = true;
    public bool canJump = true;
    public bool canRoll = true;
    private float _elapsedJump = 99999f;

    protected override void Awake()
    {
        base.Awake();

        healthBar.maxHealth = player.body.equippedStats.health.value;

        // Speed range from the speed stat. For example, speed 30 gives a maximum of 9.9 and a
        // minimum of −6.435.
        autoMovementMaxVelocityX = player.body.equippedStats.speed.value * 0.33f;
        autoMovementMinVelocityX = -autoMovementMaxVelocityX * 0.65f;

        canDoubleJump = player.body.IsSkillEquipped(SkillData.Type.DoubleJump);

        // A small endless body bounce: 0.03 high over 0.2 s, looped forever. It is built here
        // because Awake runs before OnEnable, which restarts it.
        _bodyJogSequence = player.body.transform.DOLocalJump(new Vector3(0f, 0f, 0f), 0.03f, 1, 0.2f, false).SetLoops(-1);

        animator.SetTrigger("firstTime");
    }

    protected override void Start()
    {
        base.Start();

        PlayerItemData.PlayerItemStatValue minSpeed = PlayerStats.instance.GetMinEquippedPossibleStatValue(StatData.Type.Speed);
        PlayerItemData.PlayerItemStatValue maxSpeed = PlayerStats.instance.GetMaxEquippedPossibleStatValue(StatData.Type.Speed);

        // The equipped speed is placed between the lowest and highest possible equipped speeds.
        // For example, min 10, max 30 and equipped 20 give 0.5 and parallax speed 12.
        float speedFactor = Mathf.InverseLerp(minSpeed.value, maxSpeed.value, player.body.equippedStats.speed.value);
        autoParallaxSpeed = Mathf.Lerp(10f, 14f, speedFactor);
    }

    void OnEnable()
    {
        EventManager.instance.onGameStart.AddListener(OnGameStart);
        EventManager.instance.onTutorialStart.AddListener(OnTutorialStart);
        EventManager.instance.onVehicleChange.AddListener(OnVehicleChange);
        EventManager.instance.onSecondChanceRefused.AddListener(OnSecondChanceRefused);
        EventManager.instance.onSecondChanceAccepted.AddListener(OnSecondChanceAccepted);

        Magazine magazine = GetMagazine();
        // The magazine is refilled each time the player goes back on foot.
        magazine.numBullets = magazine.maxBullets;

        if (!_bodyJogSequence.IsPlaying())
        {
            _bodyJogSequence.Restart(true);
        }
    }

    void OnDisable()
    {
        EventManager.instance.onGameStart.RemoveListener(OnGameStart);
        EventManager.instance.onTutorialStart.RemoveListener(OnTutorialStart);
        EventManager.instance.onVehicleChange.RemoveListener(OnVehicleChange);
        EventManager.instance.onSecondChanceRefused.RemoveListener(OnSecondChanceRefused);
        EventManager.instance.onSecondChanceAccepted.RemoveListener(OnSecondChanceAccepted);

        if (_bodyJogSequence.IsPlaying())
        {
            _bodyJogSequence.Pause();
        }
    }

    private void Jump(Vector2 velocity)
    {
        // Horizontal rigidbody velocity is zeroed; forward motion is carried only by
        // autoMovementVelocityX.
        player.rigidBody.velocity = new Vector2(0f, velocity.y);
        autoMovementVelocityX = velocity.x;

        rotateOnJump = true;
        // A forward or straight-up jump flips clockwise and a backward jump counter-clockwise.
        rotateJumpCW = velocity.x >= 0f;

        AudioManager.PlayOneShotRandom(audioClipsJump);

        Transform sfxJump = GameObject.Instantiate(SfxManager.instance.sfxJump);
        sfxJump.position = transform.position;

        player.TryBulletTime();

        _elapsedJump = 0f;
        // Update sets this back to true, together with ending the flip, on the first floor frame
        // at least 0.25 s after this jump.
        clampAutoMovementX = false;

        EventManager.instance.onVehicleJump.Invoke();
    }

    public void JumpUp()
    {
        Vector2 velocity = new Vector2(Mathf.Max(autoMovementVelocityX, autoMovementMaxVelocityX * 0.3f), jumpVelocityY);
        Jump(velocity);
    }

    public void JumpForward()
    {
        Vector2 velocity = new Vector2(autoMovementMaxVelocityX, jumpVelocityY * 0.75f);
        Jump(velocity);
    }

    public void JumpBackwards()
    {
        // This lies beyond the normal minimum. For example, a minimum of −6 gives −9.
        Vector2 velocity = new Vector2(autoMovementMinVelocityX * 1.5f, jumpVelocityY * 0.75f);
        Jump(velocity);
    }

    protected override void Update()
    {
        base.Update();

        _elapsedJump += Time.deltaTime;

        _onFloor = terrainCollider.onFloor;
        // The 0.25 s gap keeps a takeoff frame still touching the floor from counting as a
        // landing.
        if (_onFloor && _elapsedJump > 0.25f)
        {
            player.transform.rotation = Quaternion.identity;
            rotateOnJump = false;
            clampAutoMovementX = true;
        }

        if (rotateOnJump)
        {
            float z = 0f;
            float angleZ = player.transform.rotation.eulerAngles.z % 360;
            if (angleZ < 0f)
            {
                angleZ = 360f - angleZ;
            }

            float directionSign = rotateJumpCW ? 1f : -1f;

            if (player.rigidBody.velocity.y >= 0f)
            {
                // The target angle tracks vertical speed, turning 180° by the apex and 360° by
                // falling at jumpVelocityY. For example, clockwise with jumpVelocityY 10 and vy 5
                // rising gives −90, normalised to 270.
                z = -directionSign * (jumpVelocityY - Mathf.Clamp(player.rigidBody.velocity.y, 0f, jumpVelocityY)) * (180 / jumpVelocityY);
            }
            else
            {
                // Falling continues from −180. Clockwise at vy −10 this reaches −360, a full turn;
                // counter-clockwise it reaches 0.
                z = -180f + directionSign * (Mathf.Clamp(player.rigidBody.velocity.y, -jumpVelocityY, 0f) * (180 / jumpVelocityY));
            }

            z %= 360;
            if (z < 0f)
            {
                z = 360f + z;
            }

            float newZ;
            float speedZ = 1200;
            // Turning is capped at 1200° per second, and within 0.5° of the target the angle is
            // held.
            if (Mathf.Abs(z - angleZ) > 0.5f)
            {
                if (rotateJumpCW)
                {
                    if (angleZ > z)
                    {
                        newZ = Mathf.Max(z, angleZ - Time.deltaTime * speedZ);
                    }
                    else
                    {
                        // When a clockwise target is numerically above the current angle, aiming
                        // at z − 360 keeps the turn going downward through the wrap. For example,
                        // from 10 toward 300 at 1/60 s, max(−60, −10) gives −10.
                        newZ = Mathf.Max(z - 360f, angleZ - Time.deltaTime * speedZ);
                    }
                }
                else
                {
                    if (angleZ < z)
                    {
                        newZ = Mathf.Min(z, angleZ + Time.deltaTime * speedZ);
                    }
                    else
                    {
                        newZ = Mathf.Min(z + 360f, angleZ + Time.deltaTime * speedZ);
                    }
                }
            }
            else
            {
                newZ = angleZ;
            }
            player.transform.rotation = Quaternion.Euler(new Vector3(0, 0, newZ));
        }

        bool legsAnimationIsRunning = player.body.animationHelper.IsAnimationLegsRunPlaying();
        if (legsAnimationIsRunning && terrainCollider.onFloor)
        {
            if (!_bodyJogSequence.IsPlaying())
            {
                _bodyJogSequence.Play();
            }

            // Bob speed grows from 0.75 at x 0 by 0.75 per double ortho width. For example, width
            // 10 and x 10 give 1.125. It drives the bob, the legs animation and the step pitch.
            float jogSpeed = 0.75f + ((transform.position.x) / (Camera.main.GetOrtographicSizeWidth() * 2)) * 0.75f;
            _bodyJogSequence.timeScale = jogSpeed;
            player.body.animationHelper.SetLegsAnimationSpeed(player.body.animationHelper.GetGlobalAnimationSpeed() * jogSpeed);
            runningDust1.enabled = true;
            runningDust2.enabled = true;
            // Dust alpha starts at 0.4 and is capped at 1; with width 10 and x 10 it is 0.9.
            float runningDustAlpha = 0.4f + Mathf.Min(0.6f, transform.position.x / (Camera.main.GetOrtographicSizeWidth() * 2));
            Color runningDustColor = runningDust1.color;
            runningDustColor.a = runningDustAlpha;
            runningDust1.color = runningDustColor;
            runningDust2.color = runningDustColor;

            if (!audioSourceSteps.isPlaying)
            {
                audioSourceSteps.Play();
            }
            audioSourceSteps.pitch = jogSpeed;
            // Steps are at full volume once timeScale reaches 1/3; at 0.2 they play at 0.6.
            audioSourceSteps.volume = Mathf.Clamp01(Time.timeScale * 3f);
        }
        else
        {
            _bodyJogSequence.Pause();
            runningDust1.enabled = false;
            runningDust2.enabled = false;
            player.body.animationHelper.SetLegsAnimationSpeed(player.body.animationHelper.GetGlobalAnimationSpeed());
            audioSourceSteps.Stop();
        }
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
        // Health is reduced before the check, so a hit that takes it to or below 0 skips the tint,
        // bullet time and bar update.
        healthBar.health -= gun.firePower;

        AudioManager.PlayOneShotRandom(audioClipsHit);

        if (healthBar.health <= 0)
        {
            healthBar.gameObject.SetActive(false);

            GameCamera.instance.BigShake();

            animator.SetTrigger("preDie");
        }
        else
        {
            healthBar.UpdateBars();

            player.HitTint();

            GameManager.instance.EnableBulletTime(0.1f, false);
            GameCamera.instance.SmallShake();

            player.hitEffect.ShowAndFade();
        }
    }

    private void OnGameStart()
    {
        // A game start and a tutorial start both fire the same "parachute" trigger.
        animator.SetTrigger("parachute");
    }

    private void OnTutorialStart()
    {
        animator.SetTrigger("parachute");
    }

    private void OnVehicleChange()
    {
        animator.SetTrigger("vehicleChange");
    }

    private void OnSecondChanceRefused()
    {
        animator.SetTrigger("die");
    }

    private void OnSecondChanceAccepted()
    {
        animator.SetTrigger("reborn");
    }
}
