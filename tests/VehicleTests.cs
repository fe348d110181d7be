using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Vehicles (job 13): changing to the horse and back, each vehicle's run, jump and dive, and
/// protecting the convoy.
/// </summary>
public class VehicleTests : System.IDisposable
{
	public void Dispose()
	{
		GameScene.Leave();
	}

	/// <summary>
	/// A vehicle as the player prefab holds it: inactive in the vehicle container, with its
	/// animator, trunk, a three-point health bar, blank art and sound, and the parts setUp gives it.
	/// </summary>
	static T AddVehicle<T>(string dataName, System.Action<T> setUp) where T : MamboVehicle
	{
		Mambo player = GameScene.player;
		GameObject go = new GameObject(dataName);
		go.SetActive(false);
		go.transform.SetParent(player.vehicleContainer, false);
		T vehicle = go.AddComponent<T>();
		vehicle.data = Resources.Load("Data/Vehicles/" + dataName) as VehicleData;
		vehicle.player = player;
		vehicle.secureNavigationHeight = false;
		vehicle.autoMovementMinVelocityX = -3f;
		vehicle.autoMovementMaxVelocityX = 6f;
		vehicle.autoParallaxMinSpeed = 2f;
		vehicle.autoParallaxMaxSpeed = 8f;
		HealthBar bar = Object.Instantiate(GameScene.HealthBarPrefab(dataName + "Health"), go.transform);
		bar.maxHealth = 3;
		MamboTrunkAnimator trunk = GameScene.Child<MamboTrunkAnimator>(go.transform, "Trunk");
		trunk.animator = trunk.gameObject.AddComponent<Animator>();
		object[] common = { "healthBar", bar, "trunkAnimator", trunk, "animator", go.AddComponent<Animator>(), "acceleration", 4f, "decceleration", -4f, "jumpVelocityY", 14f };
		for (int i = 0; i < common.Length; i += 2)
		{
			FieldInfo field = typeof(T).GetField((string)common[i]);
			if (field != null)
			{
				field.SetValue(vehicle, common[i + 1]);
			}
		}
		setUp(vehicle);
		GameScene.FillBlanks(vehicle);
		return vehicle;
	}

	static MamboTerrainCollider TerrainCollider(MamboVehicle vehicle)
	{
		MamboTerrainCollider collider = GameScene.Child<MamboTerrainCollider>(vehicle.transform, "TerrainCollider");
		collider.rigidBody = GameScene.player.rigidBody;
		return collider;
	}

	static MamboVehicleHorse AddHorse()
	{
		return AddVehicle<MamboVehicleHorse>("Horse", horse =>
		{
			horse.horse = GameScene.Child<Horse>(horse.transform, "HorseBody");
			horse.horse.animator = horse.horse.gameObject.AddComponent<Animator>();
			horse.gunCollider = GameScene.Child<Collider2D>(horse.transform, "GunCollider");
			horse.terrainCollider = TerrainCollider(horse);
		});
	}

	[Fact]
	public void AVehiclePickupPutsThePlayerOnTheHorseUntilItsHealthRunsOut()
	{
		GameScene.Open();
		GameScene.Play();
		MamboVehicleHorse horse = AddHorse();
		int changes = 0;
		EventManager.instance.onVehicleChange.AddListener(() => changes++);

		ItemVehicle item = Object.Instantiate(GameScene.entities.itemVehicle).GetComponent<ItemVehicle>();
		item.vehicle = horse.data;
		EngineLoop.Step(1f / 30f);
		GameScene.PlayerTouches(item);
		Assert.Equal(horse, GameScene.player.vehicle);
		Assert.True(horse.gameObject.activeSelf);
		Assert.False(GameScene.onFoot.gameObject.activeSelf);
		Assert.Equal(1, changes);
		Assert.True(GameScene.player.isVehicleTransitioning);
		Assert.True(GameScene.game.IsBulletTimeEnabled());

		// The horse runs and jumps on a swipe up.
		Animator animator = horse.animator;
		MamboStateHorseRun run = GameScene.State<MamboStateHorseRun>(animator);
		Assert.True(GameScene.player.canBeShot);
		GameScene.Touch(horse.terrainCollider, "OnTriggerEnter2D", GameScene.terrainSurface.GetComponent<Collider2D>());
		GameScene.Run(run, animator, 2);
		GameScene.Swipe(new Vector2(0f, 200f));
		GameScene.Run(run, animator, 1);
		Assert.Equal(horse.jumpVelocityY, GameScene.player.rigidBody.velocity.y);
		Assert.True(horse.horse.animator.GetBool("jump"));
		// The change holds hits off for a second of game time, which bullet time stretches.
		EngineLoop.Run(2f);
		Assert.True(GameScene.player.isVehicleTransitioning);
		EngineLoop.Run(1.5f);
		Assert.False(GameScene.player.isVehicleTransitioning);

		// Hits go to the horse; at no health the player is back on foot.
		Gun gun = Object.Instantiate(GunManager.instance.gunDummy).GetComponent<Gun>();
		gun.firePower = 3;
		gun.canBeDodged = false;
		GameScene.player.GunHit(gun);
		Assert.Equal(0, horse.healthBar.health);
		Assert.Equal(GameScene.onFoot.healthBar.maxHealth, GameScene.onFoot.healthBar.health);
		EngineLoop.Step(1f / 30f);
		Assert.Equal(GameScene.onFoot, GameScene.player.vehicle);
		Assert.False(horse.gameObject.activeSelf);
		Assert.Equal(2, changes);
		Assert.True(GameScene.onFoot.animator.GetBool("vehicleChange"));
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void TheConvoyComesInAndItsLossBlowsUpAroundIt()
	{
		GameScene.Open("Data/Stages/Stage2-2");
		GameObject convoyPrefab = EngineLoop.CreatePrefab("Convoy", typeof(Collider2D), typeof(DamageEffectSpawner), typeof(Convoy));
		convoyPrefab.layer = LayerMask.NameToLayer("Convoy");
		Convoy prefab = convoyPrefab.GetComponent<Convoy>();
		prefab.effectSpawner = convoyPrefab.GetComponent<DamageEffectSpawner>();
		prefab.onDestroyGunPrefab = GameScene.GunPrefab("ConvoyExplosion", 3f, true);
		prefab.onDestroyGunPrefab.enemyGun = true;
		prefab.onDestroyGunPrefab.canBeDodged = false;
		GameScene.entities.convoy = prefab;

		// The protect-convoy mission brings the convoy in, at the left of the view.
		EngineLoop.Step(1f / 30f);
		EngineLoop.Step(1f / 30f);
		Convoy convoy = Object.FindObjectsOfType<Convoy>()[0];
		Assert.Equal(-4f, convoy.transform.position.x);

		// It waits for the game to start, then comes to the middle of the view in five seconds.
		EngineLoop.Run(1f);
		Assert.Equal(-4f, convoy.transform.position.x);
		GameScene.Play();
		EngineLoop.Run(6f);
		Assert.InRange(convoy.transform.position.x, Camera.main.GetOrtographicSizeWidth() - 0.5f, Camera.main.GetOrtographicSizeWidth() + 0.5f);
		HealthBar bar = GameObject.FindGameObjectWithTag("InGameHUDContainer").GetComponentInChildren<HealthBar>(false);
		Assert.Equal(1, bar.maxHealth);

		// An enemy's contact weapon hits the convoy, which has one point of health.
		GameScene.onFoot.isAutoMovementXEnabled = false;
		GameScene.player.transform.position = convoy.transform.position + new Vector3(1f, 0f, 0f);
		EnemyWeaponContact contact = new GameObject("Mine").AddComponent<EnemyWeaponContact>();
		contact.weapon = (EnemyWeaponData)ScriptableObject.CreateInstance(typeof(EnemyWeaponData));
		contact.weapon.firePower = 1;
		int health = GameScene.onFoot.healthBar.health;
		GameScene.Touch(contact, "OnTriggerEnter2D", convoy.GetComponent<Collider2D>());
		Assert.Equal(0, bar.health);
		EngineLoop.Run(0.5f);
		Assert.True(convoy == null);
		// The convoy's explosion reaches the player beside it.
		Assert.True(GameScene.onFoot.healthBar.health < health);
		Assert.Equal("", GameScene.Errors());
	}

	/// <summary>
	/// The player, playing, changes to the vehicle; the change's bullet time is let go at once.
	/// </summary>
	static void RideOn(MamboVehicle vehicle)
	{
		GameScene.player.ChangeVehicle(vehicle.data.type);
		Assert.Equal(vehicle, GameScene.player.vehicle);
		GameScene.game.StopBulletTime();
	}

	[Fact]
	public void TheJetskiJumpsOffTheWaterAndDivesUnderItUntilItComesUp()
	{
		GameScene.Open();
		GameScene.Play();
		Mambo player = GameScene.player;
		MamboVehicleJetski jetski = AddVehicle<MamboVehicleJetski>("Jetski", j =>
		{
			j.waterCollider = GameScene.Child<MamboWaterCollider>(j.transform, "WaterCollider");
			j.waterCollider.rigidBody = player.rigidBody;
			j.frontCollider = GameScene.Child<Collider2D>(j.transform, "Front");
			j.frontCollider.transform.localPosition = new Vector3(1f, 0f, 0f);
			j.rearCollider = GameScene.Child<Collider2D>(j.transform, "Rear");
			j.rearCollider.transform.localPosition = new Vector3(-1f, 0f, 0f);
			j.gunCollider = GameScene.Child<Collider2D>(j.transform, "GunCollider");
		});
		Collider2D water = new GameObject("WaterSurface").AddComponent<Collider2D>();
		water.gameObject.tag = "Water";
		player.rigidBody.freezeRotation = true;
		float gravity = player.rigidBody.gravityScale;
		RideOn(jetski);
		Assert.Equal(2f, player.rigidBody.gravityScale);
		Assert.False(player.rigidBody.freezeRotation);

		// On the water a swipe up jumps with a spin.
		player.transform.position = new Vector3(6f, GameScene.water.waterHeight + 1.5f, 0f);
		player.rigidBody.velocity = Vector2.zero;
		GameScene.Touch(jetski.waterCollider, "OnTriggerEnter2D", water);
		Animator animator = jetski.animator;
		MamboStateJetskiRun run = GameScene.State<MamboStateJetskiRun>(animator);
		GameScene.Swipe(new Vector2(0f, 200f));
		GameScene.Run(run, animator, 1);
		Assert.Equal(jetski.jumpVelocityY, player.rigidBody.velocity.y);
		Assert.Equal(30f, player.rigidBody.angularVelocity);

		// A swipe down dives: the body is held and sinks, then rises until both ends are out.
		GameScene.Swipe(new Vector2(0f, -200f));
		GameScene.Run(run, animator, 1);
		Assert.True(animator.GetBool("dive"));
		MamboStateJetskiDive dive = GameScene.State<MamboStateJetskiDive>(animator);
		Assert.Equal(RigidbodyType2D.Static, player.rigidBody.bodyType);
		Assert.False(player.canAdquireShootingTargets);
		float top = player.transform.position.y;
		GameScene.Touch(jetski.waterCollider, "OnTriggerExit2D", water);
		GameScene.Run(dive, animator, 18);
		Assert.True(player.transform.position.y < top - 3f);
		for (int i = 0; i < 40 && !animator.GetBool("run"); i++)
		{
			GameScene.Run(dive, animator, 1);
		}
		Assert.True(animator.GetBool("run"));
		dive.OnStateExit(animator, new AnimatorStateInfo(), 0);
		Assert.Equal(RigidbodyType2D.Dynamic, player.rigidBody.bodyType);
		Assert.True(player.canAdquireShootingTargets);
		Assert.True(player.rigidBody.velocity.y > 0f);

		// Back on foot the player's own gravity and rotation lock return.
		player.ChangeVehicle(VehicleData.Type.OnFoot);
		Assert.Equal(gravity, player.rigidBody.gravityScale);
		Assert.True(player.rigidBody.freezeRotation);
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void TheMotorbikeJumpsOnlyFromTheGroundAndDrivesOnItsFrontWheel()
	{
		GameScene.Open();
		GameScene.Play();
		Mambo player = GameScene.player;
		MamboVehicleMotorbike bike = AddVehicle<MamboVehicleMotorbike>("Motorbike", b =>
		{
			b.terrainCollider = TerrainCollider(b);
			b.frontWheelRigidBody = GameScene.Child<Rigidbody2D>(b.transform, "FrontWheel");
			b.frontWheelConstantForce = b.frontWheelRigidBody.gameObject.AddComponent<ConstantForce2D>();
			b.gunCollider = GameScene.Child<Collider2D>(b.transform, "GunCollider");
		});
		RideOn(bike);
		Animator animator = bike.animator;
		MamboStateMotorbikeRun run = GameScene.State<MamboStateMotorbikeRun>(animator);
		int jumps = 0;
		EventManager.instance.onVehicleJump.AddListener(() => jumps++);

		// A swipe in the air is left unused and runs out.
		GameScene.Swipe(new Vector2(0f, 200f));
		GameScene.Run(run, animator, 12);
		Assert.Equal(0, jumps);

		GameScene.Touch(bike.terrainCollider, "OnTriggerEnter2D", GameScene.terrainSurface.GetComponent<Collider2D>());
		GameScene.Swipe(new Vector2(0f, 200f));
		GameScene.Run(run, animator, 2);
		Assert.Equal(1, jumps);
		Assert.Equal(bike.jumpVelocityY, player.rigidBody.velocity.y);
		Assert.Equal(bike.jumpVelocityY * 0.35f, bike.frontWheelRigidBody.velocity.y, 3);

		// Holding a finger down on the ground pushes the front wheel.
		Assert.False(bike.frontWheelConstantForce.enabled);
		GameScene.touch.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
		GameScene.Run(run, animator, 2);
		Assert.True(bike.frontWheelConstantForce.enabled);
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void TheIronArmorFliesAtThreeHeightsAndChargesOneLaserBeamAtATime()
	{
		GameScene.Open();
		GameScene.Play();
		Mambo player = GameScene.player;
		MamboVehicleIronArmor armor = AddVehicle<MamboVehicleIronArmor>("IronArmor", a =>
		{
			a.grenadeSlot = new GrenadeSlot { data = player.body.grenadeData, maxGrenades = 2 };
			a.laserBeamCharge = GameScene.Child<Transform>(a.transform, "Charge");
			a.laserBeamCharge.gameObject.SetActive(false);
			a.thruster = GameScene.Child<Transform>(a.transform, "Thruster");
			a.bodySpriteRenderer = GameScene.Child<SpriteRenderer>(a.transform, "Body");
			a.aimingSprites = new Sprite[8];
			a.flyUpSprites = new Sprite[2];
			a.flyDownSprites = new Sprite[2];
		});
		RideOn(armor);
		// The body is hidden inside and the slot is filled.
		Assert.False(player.body.gameObject.activeSelf);
		Assert.True(player.rigidBody.isKinematic);
		Assert.Equal(2, armor.GetGrenadeSlot().numGrenades);

		// It starts at the middle height, four above the water, and swipes move it a level.
		float water = GameScene.water.waterHeight;
		Animator animator = armor.GetComponent<Animator>();
		MamboStateIronArmorFly fly = GameScene.State<MamboStateIronArmorFly>(animator);
		Assert.Equal(water + 4f, player.transform.position.y);
		float[] heights = { 7f, 7f, 4f, 1f, 1f };
		Vector2[] swipes = { Vector2.up, Vector2.up, Vector2.down, Vector2.down, Vector2.down };
		for (int i = 0; i < heights.Length; i++)
		{
			GameScene.Swipe(swipes[i] * 200f);
			GameScene.Run(fly, animator, 32);
			Assert.Equal(water + heights[i], player.transform.position.y, 2);
		}

		// The grenade button charges the laser for half a second, then spends a grenade; pressing
		// during the charge costs nothing.
		EventManager.instance.onGrenadeButtonClick.Invoke();
		Assert.True(armor.laserBeamCharge.gameObject.activeSelf);
		EngineLoop.Run(0.2f);
		EventManager.instance.onGrenadeButtonClick.Invoke();
		EngineLoop.Run(0.4f);
		Assert.False(armor.laserBeamCharge.gameObject.activeSelf);
		Assert.Equal(1, armor.GetGrenadeSlot().numGrenades);

		player.ChangeVehicle(VehicleData.Type.OnFoot);
		Assert.True(player.body.gameObject.activeSelf);
		Assert.False(player.rigidBody.isKinematic);
		Assert.Equal("", GameScene.Errors());
	}
}
