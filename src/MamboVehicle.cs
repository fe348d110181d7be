/*
 * Base for the vehicles a player rides; subclasses supply the health bar, magazine, grenade slot
 * and hit handling. Awake fixes a horizontal range for the player, and Start can lift the player
 * so this vehicle's terrain or water colliders sit clear of the terrain. FixedUpdate can push the
 * player sideways within that range. Update turns the vehicle's horizontal position into terrain,
 * water and parallax scroll speeds, and dismounts the player when the main mission ends.
 * LateUpdate measures velocity from movement between frames.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public abstract class MamboVehicle : MonoBehaviour
{
	[System.Serializable]
	public enum Navigation
	{
		Terrain,
		Water,
		Air
	}

	public VehicleData data;
	public Mambo player;
	public Navigation navigation;
	public EntityMaterialType material;

	public bool isRidingVehicle;

	public AudioClip audioClipEntry;

	[Header("Velocity")]
	private Vector2 _velocity = Vector2.zero;
	private Vector2 _previousPosition;

	[Header("Auto Move X")]
	public bool isAutoMovementXEnabled;
	public bool clampAutoMovementX = true;
	/// <summary>
	/// Units per second added to the player's x in FixedUpdate; clamped first to the min and max
	/// fields when clampAutoMovementX is set.
	/// </summary>
	public float autoMovementVelocityX;
	public float autoMovementMinVelocityX;
	public float autoMovementMaxVelocityX;
	/// <summary>
	/// Written by Update from the vehicle's x when isAutoParallaxEnabled is set, otherwise left as
	/// assigned; compared with minPosition to choose the speed ramp.
	/// </summary>
	public float autoParallaxSpeed;

	private float _minPositionX;
	private float _maxPositionX;

	[Header("Auto Parallax")]
	public bool isAutoParallaxEnabled = true;
	public float autoParallaxMinSpeed;
	public float autoParallaxMaxSpeed;
	[SerializeField]
	private float _autoParallaxBonusSpeed = 1f;

	public Vector2 velocity
	{
		get
		{
			return _velocity;
		}
	}

	public float minPositionX
	{
		get
		{
			return _minPositionX;
		}
	}

	public float maxPositionX
	{
		get
		{
			return _maxPositionX;
		}
	}

	public bool secureNavigationHeight = true;

	protected virtual void Awake()
	{
		_minPositionX = 2f;
		// If GetOrtographicSizeWidth returns 10, the range runs from 2 to 18.
		_maxPositionX = CameraExtension.GetOrtographicSizeWidth(Camera.main) * 2f - _minPositionX;
	}

	protected virtual void Start()
	{
		if (this.secureNavigationHeight)
		{
			Mambo mambo = Mambo.GetPlayer();

			// Air vehicles keep -1 and skip the height check.
			int layerIndex = -1;

			if (this.navigation == Navigation.Terrain)
			{
				layerIndex = LayerMask.NameToLayer("TerrainCollider");
			}
			else if (this.navigation == Navigation.Water)
			{
				layerIndex = LayerMask.NameToLayer("WaterCollider");
			}

			if (layerIndex >= 0)
			{
				List<Transform> colliders = this.transform.GetChildrenByLayerIndex(layerIndex);

				Vector3 playerPosition = mambo.transform.position;

				for (int i = 0; i < colliders.Count; i++)
				{
					Transform collider = colliders[i];
					Collider2D[] colliders2d = collider.GetComponents<Collider2D>();

					if (colliders2d != null)
					{
						for (int j = 0; j < colliders2d.Length; j++)
						{
							Collider2D collider2d = colliders2d[j];

							// Starts from the player's y, so the result is the lower of that value
							// and every collider bottom on the layer.
							playerPosition.y = Mathf.Min(collider2d.bounds.min.y, playerPosition.y);
						}
					}
				}

				Terrain2D terrain = Terrain2D.GetTerrain2D();
				float terrainHeight = terrain.GetHeight(playerPosition.x);

				// For example, terrain at 1 and a lowest bottom at -0.5 lift the player by 1.5; a
				// negative difference moves nothing.
				float diffY = terrainHeight - playerPosition.y;

				if (diffY > 0)
				{
					Vector3 position = mambo.transform.position;
					position.y += diffY;
					mambo.transform.position = position;
				}
			}
		}
	}

	void FixedUpdate()
	{
		if (this.isAutoMovementXEnabled)
		{
			if (this.clampAutoMovementX)
			{
				this.autoMovementVelocityX = Mathf.Clamp(this.autoMovementVelocityX, this.autoMovementMinVelocityX, this.autoMovementMaxVelocityX);
			}

			// Inside FixedUpdate, Time.deltaTime returns the fixed time step.
			float distanceX = this.autoMovementVelocityX * Time.deltaTime;

			// Moves the player's transform, not this vehicle's.
			Vector2 position = this.player.transform.position;

			position.x += distanceX;

			position.x = Mathf.Clamp(position.x, this.minPositionX, this.maxPositionX);

			this.player.transform.position = position;
		}
	}

	protected virtual void Update()
	{
		ParallaxContainer parallax2D = ParallaxContainer.GetParallax();
		Water2D water2d = Water2D.GetWater2D();
		Terrain2D terrain2d = Terrain2D.GetTerrain2D();

		// Fraction of the range that lies left of the minimum x; with 2 and 18 it is about 0.111.
		float minPosition = _minPositionX / _maxPositionX;

		if (this.isAutoParallaxEnabled)
		{
			this.autoParallaxSpeed = this.transform.position.x / (CameraExtension.GetOrtographicSizeWidth(Camera.main) * 2f);
		}

		// For example, 25 since the last hit gives 1.5, and 50 or more caps the value at 2; the
		// MoveTowards below changes the multiplier by at most 1 per second.
		float bonus = Mathf.Clamp(1f + this.player.elapsedFromLastHit / 50f, 1f, 2f);

		_autoParallaxBonusSpeed = Mathf.MoveTowards(_autoParallaxBonusSpeed, bonus, Time.deltaTime);

		if (autoParallaxSpeed < minPosition)
		{
			if (autoParallaxSpeed <= 0f)
			{
				terrain2d.terrainSpeed = 0f;
				water2d.waterSpeed = 0f;
				parallax2D.parallaxSpeed = 0f;
			}
			else
			{
				// Ramps linearly from 0 up to autoParallaxMinSpeed; with minPosition at 0.111 and
				// autoParallaxSpeed at 0.0555, the factor is 0.5 and the speed is half of
				// autoParallaxMinSpeed.
				float factor = autoParallaxSpeed / minPosition;

				float speed = Mathf.Lerp(0f, autoParallaxMinSpeed, factor);

				terrain2d.terrainSpeed = speed * _autoParallaxBonusSpeed;
				water2d.waterSpeed = speed * _autoParallaxBonusSpeed;
				parallax2D.parallaxSpeed = speed * _autoParallaxBonusSpeed;
			}
		}
		else
		{
			float speedDifference = autoParallaxSpeed - minPosition;

			// Lerp clamps its factor to the range 0 to 1, so from minPosition + 1 upward the speed
			// stays at autoParallaxMaxSpeed.
			float speed = Mathf.Lerp(autoParallaxMinSpeed, autoParallaxMaxSpeed, speedDifference);

			terrain2d.terrainSpeed = speed * _autoParallaxBonusSpeed;
			water2d.waterSpeed = speed * _autoParallaxBonusSpeed;
			parallax2D.parallaxSpeed = speed * _autoParallaxBonusSpeed;
		}

		if (GameManager.instance.mainMission.isComplete || GameManager.instance.mainMission.isFailed)
		{
			if (this.data.type != VehicleData.Type.OnFoot)
			{
				player.ChangeVehicle(VehicleData.Type.OnFoot);
			}
		}
	}

	void LateUpdate()
	{
		// A zero time step, as when time is paused, keeps the last velocity instead of dividing by
		// zero.
		if (Time.deltaTime > 0)
		{
			_velocity = ((Vector2) this.transform.position - _previousPosition) / Time.deltaTime;
		}

		_previousPosition = this.transform.position;
	}

	public abstract HealthBar GetHealthBar();

	public abstract Magazine GetMagazine();
	public abstract GrenadeSlot GetGrenadeSlot();

	public abstract void DidHit(Gun gun);
}
