using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Vehicles (job 13): changing to the horse and back, its run and jump, and protecting the convoy.
/// </summary>
public class VehicleTests : System.IDisposable
{
	public void Dispose()
	{
		GameScene.Leave();
	}

	/// <summary>
	/// The horse as the player prefab holds it: inactive in the vehicle container.
	/// </summary>
	static MamboVehicleHorse AddHorse()
	{
		Mambo player = GameScene.player;
		GameObject horseObject = new GameObject("Horse");
		horseObject.SetActive(false);
		horseObject.transform.SetParent(player.vehicleContainer, false);
		MamboVehicleHorse horse = horseObject.AddComponent<MamboVehicleHorse>();
		horse.data = Resources.Load<VehicleData>("Data/Vehicles/Horse");
		horse.player = player;
		horse.navigation = MamboVehicle.Navigation.Terrain;
		horse.secureNavigationHeight = false;
		horse.acceleration = 4f;
		horse.decceleration = -4f;
		horse.jumpVelocityY = 14f;
		horse.autoMovementMinVelocityX = -3f;
		horse.autoMovementMaxVelocityX = 6f;
		horse.autoParallaxMinSpeed = 2f;
		horse.autoParallaxMaxSpeed = 8f;
		horse.animator = horseObject.AddComponent<Animator>();
		horse.healthBar = GameScene.HealthBarPrefab("HorseHealth");
		horse.healthBar = Object.Instantiate(horse.healthBar, horseObject.transform);
		horse.healthBar.maxHealth = 3;
		horse.horse = GameScene.Child<Horse>(horseObject.transform, "HorseBody");
		horse.horse.animator = horse.horse.gameObject.AddComponent<Animator>();
		horse.trunkAnimator = GameScene.Child<MamboTrunkAnimator>(horseObject.transform, "Trunk");
		horse.trunkAnimator.animator = horse.trunkAnimator.gameObject.AddComponent<Animator>();
		horse.runningDust1 = GameScene.Child<SpriteRenderer>(horseObject.transform, "Dust1");
		horse.runningDust2 = GameScene.Child<SpriteRenderer>(horseObject.transform, "Dust2");
		horse.gunCollider = GameScene.Child<BoxCollider2D>(horseObject.transform, "GunCollider");
		horse.terrainCollider = GameScene.Child<MamboTerrainCollider>(horseObject.transform, "TerrainCollider");
		horse.terrainCollider.rigidBody = player.rigidBody;
		horse.audioSourceFootSteps = horseObject.AddComponent<AudioSource>();
		GameScene.FillBlanks(horse);
		return horse;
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
		GameObject convoyPrefab = EngineLoop.CreatePrefab("Convoy", typeof(BoxCollider2D), typeof(DamageEffectSpawner), typeof(Convoy));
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
		Convoy convoy = Object.FindObjectOfType<Convoy>();
		Assert.Equal(-4f, convoy.transform.position.x);

		// It waits for the game to start, then comes to the middle of the view in five seconds.
		EngineLoop.Run(1f);
		Assert.Equal(-4f, convoy.transform.position.x);
		GameScene.Play();
		EngineLoop.Run(6f);
		Assert.InRange(convoy.transform.position.x, Camera.main.GetOrtographicSizeWidth() - 0.5f, Camera.main.GetOrtographicSizeWidth() + 0.5f);
		HealthBar bar = GameObject.FindGameObjectWithTag("InGameHUDContainer").GetComponentInChildren<HealthBar>();
		Assert.Equal(1, bar.maxHealth);

		// An enemy's contact weapon hits the convoy, which has one point of health.
		GameScene.onFoot.isAutoMovementXEnabled = false;
		GameScene.player.transform.position = convoy.transform.position + new Vector3(1f, 0f, 0f);
		EnemyWeaponContact contact = new GameObject("Mine").AddComponent<EnemyWeaponContact>();
		contact.weapon = ScriptableObject.CreateInstance<EnemyWeaponData>();
		contact.weapon.firePower = 1;
		int health = GameScene.onFoot.healthBar.health;
		GameScene.Touch(contact, "OnTriggerEnter2D", convoy.GetComponent<BoxCollider2D>());
		Assert.Equal(0, bar.health);
		EngineLoop.Run(0.5f);
		Assert.True(convoy == null);
		// The convoy's explosion reaches the player beside it.
		Assert.True(GameScene.onFoot.healthBar.health < health);
		Assert.Equal("", GameScene.Errors());
	}
}
