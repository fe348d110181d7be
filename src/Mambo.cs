/*
 * Runs the player character. It holds the active body and vehicle, rebuilds each frame a
 * nearest-first list of shootable enemies in fire range, and filters gun hits through
 * invulnerability, a hit cooldown and a luck-based dodge before passing them to the vehicle.
 * Vehicles are children of vehicleContainer, and switching toggles them, triggers bullet time and
 * effects, and opens a short window in which hits are ignored. Skill-driven settings refresh when
 * the body reports it has initialized.
 */
using System;
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;

public class Mambo : MonoBehaviour
{
	public MamboBody body;
	public MamboVehicle vehicle;
	public Transform vehicleContainer;
	public Transform magnetEffect;
	public Transform aimLaser;
	public Rigidbody2D rigidBody;

	[Header("Audio")]
	public AudioClip audioClipVehicleTransformation;

	/// <summary>
	/// Counts gun hits taken on foot. It is incremented before the dodge roll, so dodged hits count
	/// too.
	/// </summary>
	private int _deltaDNANumHits;
	private float _minPositionX;
	private float _maxPositionX;
	private float _reloadSpeed = 1f;

	public bool onGoalBase;
	public bool canBeShot;
	public bool isInvulnerable;
	public bool isVehicleTransitioning;
	public bool isDodging;

	/// <summary>
	/// Seconds since the last hit that landed. It grows only while the terrain scrolls outside
	/// tutorials, and GunHit needs it above 0.7.
	/// </summary>
	[SerializeField]
	private float _elapsedFromLastHit;

	[Header("UI")]
	public PlayerHitEffect hitEffect;
	
	[Header("Misc")]
	public List<Enemy> shootingTargets = new List<Enemy>();
	public bool canAdquireShootingTargets = true;

	/// <summary>
	/// Starts at DateTime.MinValue, so the first TryBulletTime call passes the seven-second gap
	/// check.
	/// </summary>
	private DateTime _lastBulletTime;

	public float reloadSpeed { get { return _reloadSpeed; } }
	public int deltaDNANumHits { get { return _deltaDNANumHits; } }
	public float minPositionX { get { return _minPositionX; } }
	public float maxPositionX { get { return _maxPositionX; } }
	public float elapsedFromLastHit { get { return _elapsedFromLastHit; } }
	
	/// <summary>
	/// Looks up the object tagged Player on every call.
	/// </summary>
	public static Mambo GetPlayer ()
	{
		return GameObject.FindGameObjectWithTag("Player").GetComponent<Mambo>();
	}

	
	/// <summary>
	/// Keeps a 2-unit margin at each horizontal edge; if GetOrtographicSizeWidth returns 8, the
	/// range is 2 to 14.
	/// </summary>
	private void Awake()
	{
		_minPositionX = 2f;
		_maxPositionX = Camera.main.GetOrtographicSizeWidth() * 2f - _minPositionX;
	}
	
	/// <summary>
	/// The listener is added here and removed in OnDisable, so a disabled player ignores body
	/// initialization.
	/// </summary>
	private void OnEnable ()
	{
		EventManager.instance.onMamboBodyInitialized.AddListener(OnMamboBodyInitialized);
	}

	private void OnDisable ()
	{
		EventManager.instance.onMamboBodyInitialized.RemoveListener(OnMamboBodyInitialized);
	}

	private void Update ()
	{
		if (Terrain2D.GetTerrain2D().terrainSpeed > 0f && !GameManager.instance.IsPlayingTutorial())
		{
			_elapsedFromLastHit += Time.deltaTime;
		}
		
		shootingTargets.Clear();
		if (canAdquireShootingTargets)
		{
			GameObject[] enemiesInScene = EnemyManager.instance.GetEnemiesInScene();
			Dictionary<Enemy, float> shootingTargetsCandidates = new Dictionary<Enemy, float>();
			// Fire range is scaled by 0.1 and compared squared: a range value of 60 gives radius
			// 6, so enemies within squared distance 36 qualify.
			float fireRadius = (body.equippedStats.fireRange.value) * 0.1f;
			float fireRadiusSqr = fireRadius * fireRadius;
			for (int i=0; i!=enemiesInScene.Length; ++i)
			{
				Enemy target = enemiesInScene[i].GetComponent<Enemy>();
				if (target.CanBeShot())
				{
					// Distance is measured to the enemy's aim point, its position plus
					// targetOffset.
					Vector2 targetPosition = (Vector2)target.transform.position + target.targetOffset;
					Vector2 dst = targetPosition - (Vector2)transform.position;
					if (dst.sqrMagnitude <= fireRadiusSqr)
					{
						shootingTargetsCandidates.Add(target, dst.sqrMagnitude);
					}
				}
			}
			foreach (KeyValuePair<Enemy, float> candidate in shootingTargetsCandidates.OrderBy(key => key.Value))
			{
				shootingTargets.Add(candidate.Key);
			}
		}
	}

	private void LateUpdate ()
	{
	}
	
	/// <summary>
	/// No hit lands while invulnerable, changing vehicle or in bullet time.
	/// </summary>
	public void GunHit (Gun gun)
	{
		if (isInvulnerable || isVehicleTransitioning || GameManager.instance.IsBulletTimeEnabled())
		{
			return;
		}
		// Hits within 0.7 seconds of the last landed hit are dropped.
		if (_elapsedFromLastHit > 0.7f)
		{
			if (vehicle.data.type == VehicleData.Type.OnFoot)
			{
				_deltaDNANumHits++;
			}
			if (gun.canBeDodged)
			{
				// Integer Random.Range excludes its upper bound, so the roll runs 1 to 99; with
				// luck 25, 25 of 99 rolls dodge.
				bool hasMissed = UnityEngine.Random.Range(1, 100) <= body.equippedStats.luck.value;
				if (hasMissed)
				{
					// A dodge spawns a miss effect and a brief bullet time, then returns before
					// the hit timer resets, so the next hit can land at once.
					Instantiate(SfxManager.instance.compositeGunMiss, gun.transform.position, Quaternion.identity);
					GameManager.instance.EnableBulletTime(0.1f, false);
					return;
				}
			}
			_elapsedFromLastHit = 0f;
			vehicle.DidHit(gun);
			if (PlayerPrefsHelper.GetBool(PlayerPrefsHelper.PrefType.Vibration))
			{
				Handheld.Vibrate();
			}
		}
	}

	/// <summary>
	/// Flashes every child sprite to orange-red over 0.1 s and back over 0.1 s, keeping each
	/// sprite's alpha.
	/// </summary>
	public void HitTint ()
	{
		SpriteRenderer[] spRenderers = GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sp in spRenderers)
		{
			Color c = new Color(1f, 0.25f, 0f, sp.color.a);
			// The return colour is captured at call time, so a flash started mid-tint returns to
			// the tinted colour.
			Color nc = new Color(sp.color.r, sp.color.g, sp.color.b, sp.color.a);
			Sequence tintSequence = DOTween.Sequence();
			tintSequence.Append(sp.DOColor(c, 0.1f)).Append(sp.DOColor(nc, 0.1f));
		}
	}

	/// <summary>
	/// Returns the first child of vehicleContainer whose data type matches, or null when none does.
	/// </summary>
	public MamboVehicle GetVehicle (VehicleData.Type vehicleType)
	{
		for (int i=0; i!=vehicleContainer.childCount; ++i)
		{
			MamboVehicle v = vehicleContainer.GetChild(i).GetComponent<MamboVehicle>();
			if (v.data.type == vehicleType)
			{
				return v;
			}
		}
		return null;
	}


	/// <summary>
	/// Swaps which vehicle child is active. Vehicles get 2.5 s of bullet time and an effect at the
	/// camera's right border; going on foot gets 0.1 s and lifts the player onto the terrain.
	/// </summary>
	public void ChangeVehicle (VehicleData.Type vehicleType)
	{
		MamboVehicle v = GetVehicle(vehicleType);
		if (v != null)
		{
			transform.rotation = Quaternion.identity;
			vehicle.gameObject.SetActive(false);
			vehicle = v;
			vehicle.gameObject.SetActive(true);

			// Half the view width in world units, used as the effect's x.
			float cameraRightBorderLocalPosX = (Camera.main.orthographicSize * Camera.main.aspect);
			Instantiate(SfxManager.instance.sfxHaloHuge).position = transform.position;
			if (vehicleType != VehicleData.Type.OnFoot)
			{
				GameManager.instance.EnableBulletTime(2.5f, false);
				Instantiate(SfxManager.instance.sfxVehicleTransformation).position = new Vector3(cameraRightBorderLocalPosX, transform.position.y, 0);
				AudioManager.instance.guiSource.PlayOneShot(audioClipVehicleTransformation);
				AudioManager.instance.guiSource.PlayOneShot(vehicle.audioClipEntry);
			}
			else
			{
				GameManager.instance.EnableBulletTime(0.1f, false);
				Vector3 newPosition = transform.position;
				// Keeps the player at least 0.5 above the terrain at its x: terrain height 3 and y
				// 1 gives y 3.5.
				newPosition.y = Mathf.Max(newPosition.y, Terrain2D.GetTerrain2D().GetHeight(newPosition.x) + 0.5f);
				transform.position = newPosition;
				Instantiate(SfxManager.instance.sfxVehicleReverseTransformation).position = transform.position;
				AudioManager.instance.guiSource.PlayOneShot(audioClipVehicleTransformation);
			}
			EventManager.instance.onVehicleChange.Invoke();
		}

		// Runs even when no matching vehicle exists, so hits are still ignored briefly.
		StartCoroutine(SetVehicleTransitioning(1f));
	}

	private IEnumerator SetVehicleTransitioning (float delay)
	{
		isVehicleTransitioning = true;
		yield return new WaitForSeconds(1f);
		isVehicleTransitioning = false;
	}

	/// <summary>
	/// Starts 3 s of bullet time at most once per seven seconds, outside tutorials and bullet time,
	/// with a target in range and enough enemies.
	/// </summary>
	public void TryBulletTime ()
	{
		DateTime currentTime = DateTime.Now;
		if ((currentTime - _lastBulletTime).TotalSeconds > 7.0)
		{
			GameManager gameManager = GameManager.instance;
			if (!gameManager.IsBulletTimeEnabled() && !gameManager.IsPlayingTutorial())
			{
				int numEnemies = EnemyManager.instance.GetEnemiesInScene().Length;
				int numTargets = shootingTargets.Count;
				// The integer roll excludes numEnemies, so at least three enemies are needed; with
				// five, rolls 2 to 4 pass, a 3 in 5 chance.
				int randomNumEnemies = UnityEngine.Random.Range(0, numEnemies);
				bool triggerBulletTime = numTargets > 0 && randomNumEnemies >= 2;
				if (triggerBulletTime)
				{
					gameManager.EnableBulletTime(3f, true);
					_lastBulletTime = currentTime;
				}
			}
		}
	}
	
	/// <summary>
	/// Toggles the magnet and aim laser objects by equipped skills and sets reload speed to 1.6
	/// with FastReload, otherwise 1.
	/// </summary>
	private void OnMamboBodyInitialized ()
	{
		magnetEffect.gameObject.SetActive(body.IsSkillEquipped(SkillData.Type.Magnet));
		aimLaser.gameObject.SetActive(body.IsSkillEquipped(SkillData.Type.AimLaser));
		_reloadSpeed = body.IsSkillEquipped(SkillData.Type.FastReload) ? 1.6f : 1f;
	}
}
