/*
 * A horse vehicle that bobs the rider's body with a looping tween while on the ground. The bob
 * speed, dust alpha, footstep pitch and horse animation speed all scale with how far right the
 * horse is. The horse's health bar takes gun hits, and the rider dismounts when it reaches zero.
 * The magazine and grenade slot come from the rider's body.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MamboVehicleHorse : MamboVehicle
{
	[Header("Vehicle horse")]

	public HealthBar healthBar;

	public float acceleration;
	public float decceleration;

	public float jumpVelocityY;

	public List<AudioClip> audioClipsJump = new List<AudioClip>();
	public List<AudioClip> audioClipsNeigh = new List<AudioClip>();
	public List<AudioClip> audioClipsHit = new List<AudioClip>();

	public Horse horse;
	public Animator animator;
	public MamboTrunkAnimator trunkAnimator;

	public SpriteRenderer runningDust1;
	public SpriteRenderer runningDust2;

	private bool _onFloor;

	public bool onFloor
	{
		get
		{
			return _onFloor;
		}
	}

	[Header("Physics")]

	public Collider2D gunCollider;
	public MamboTerrainCollider terrainCollider;

	[Header("Audio")]

	public AudioSource audioSourceFootSteps;

	private Sequence _bodyJogSequence;

	protected override void Awake()
	{
		// The base Awake sets the x range that the parallax code divides by.
		base.Awake();

		// Built in Awake, which runs before OnEnable, so OnEnable can use it; the hop is 0.05
		// high, one hop per 0.625-second cycle, repeating without end.
		_bodyJogSequence = player.body.transform.DOLocalJump(new Vector3(0f, 0f, 0f), 0.05f, 1, 0.625f, false).SetLoops(-1);
	}

	void OnEnable()
	{
		if (!_bodyJogSequence.IsPlaying())
		{
			_bodyJogSequence.Restart(true);
		}
	}

	void OnDisable()
	{
		if (_bodyJogSequence.IsPlaying())
		{
			_bodyJogSequence.Pause();
		}
	}

	protected override void Update()
	{
		base.Update();

		_onFloor = terrainCollider.onFloor;

		if (_onFloor)
		{
			if (!_bodyJogSequence.IsPlaying())
			{
				_bodyJogSequence.Play();
			}

			// Starts at 0.75 at the left edge; at a position ratio of 0.5 it is 1.125.
			float jogSpeed = (0.75f + this.transform.position.x / (CameraExtension.GetOrtographicSizeWidth(Camera.main) * 2f) * 0.75f);

			_bodyJogSequence.timeScale = jogSpeed;

			runningDust1.enabled = true;
			runningDust2.enabled = true;

			// Between 50% & 100%
			float alpha = 0.5f + Mathf.Min(0.8f, this.transform.position.x / (CameraExtension.GetOrtographicSizeWidth(Camera.main) * 2f));

			// Both dust sprites take the first sprite's color with the new alpha; for example, a
			// position ratio of 0.3 gives an alpha of 0.8.
			Color color = runningDust1.color;
			color.a = alpha;

			runningDust1.color = color;
			runningDust2.color = color;

			if (!audioSourceFootSteps.isPlaying)
			{
				audioSourceFootSteps.Play();
			}

			// With jogSpeed at 1.125 the pitch is 0.9, and it never drops below 0.8.
			audioSourceFootSteps.pitch = Mathf.Max(0.8f, jogSpeed * 0.8f);
			this.horse.animationSpeed = jogSpeed;
		}
		else
		{
			_bodyJogSequence.Pause();

			runningDust1.enabled = false;
			runningDust2.enabled = false;

			audioSourceFootSteps.Stop();
		}

		// Only exactly zero health dismounts the rider; DidHit lowers health by the gun's fire
		// power.
		if (this.healthBar.health == 0)
		{
			player.ChangeVehicle(VehicleData.Type.OnFoot);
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
		AudioManager.PlayOneShotRandom(this.audioClipsHit);

		this.healthBar.health -= gun.firePower;
		player.HitTint();

		// Each hit also brings a brief bullet time and a small camera shake.
		GameManager.instance.EnableBulletTime(0.1f, false);
		GameCamera.instance.SmallShake();
	}
}
