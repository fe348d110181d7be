/*
 * Checks what each pickup does in a live game scene: every test opens a stage through GameScene,
 * starts play, places or drops items and makes the player touch them, then checks health,
 * grenades, weapon, countdown, money or mission counters. Spawn puts an item three units to the
 * player's right and steps one frame so the item is set up before it is touched. Dispose leaves
 * the scene after each test, so every test starts again from GameScene.Open. Each test ends by
 * requiring that GameScene.Errors() is empty.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Pickups (job 14): what each item does to the player, the stage or the profile when picked up,
/// and the magnet drawing them in.
/// </summary>
public class PickupTests : System.IDisposable
{
	public void Dispose()
	{
		GameScene.Leave();
	}

	static T Spawn<T>(Transform prefab) where T : Item
	{
		T item = Object.Instantiate(prefab).GetComponent<T>();
		item.transform.position = GameScene.player.transform.position + new Vector3(3f, 0f, 0f);
		EngineLoop.Step(1f / 30f);
		return item;
	}

	[Fact]
	public void ASurpriseBoxDropsItsItemAndPickupsHealArmAndCountForTheStage()
	{
		GameScene.Open("Data/Stages/Stage2-1");
		GameScene.Play();
		GameManager game = GameScene.game;
		HealthBar health = GameScene.onFoot.healthBar;
		// Health starts three below the maximum, so the box's two points leave it at maxHealth -
		// 1, and the next health pickup can show the clamp.
		health.health -= 3;

		// A box holding two points of health.
		EnemyData boxData = Resources.Load("Data/Enemies/SurpriseBoxWood") as EnemyData;
		EnemySurpriseBox box = Object.Instantiate(GameScene.EnemyPrefab<EnemySurpriseBox>("Box", boxData));
		// The quantity travels as the string "2" in the box's extra data and comes out as an item
		// quantity of 2.
		box.extraData = new Enemy.ExtraData { type = Enemy.ExtraData.Type.ItemHealth, value = "2" };
		EngineLoop.Step(1f / 30f);
		Gun gun = Object.Instantiate(GunManager.instance.gunDummy).GetComponent<Gun>();
		// With 1000 fire power the single hit breaks the box, and the health item then appears at
		// the box's position.
		gun.firePower = 1000;
		box.GunHit(gun);
		// Index 0 relies on this being the only ItemHealth in the scene.
		ItemHealth healthItem = Object.FindObjectsOfType<ItemHealth>()[0];
		Assert.Equal(2, healthItem.quantity);
		Assert.Equal(box.transform.position, healthItem.transform.position);
		EngineLoop.Step(1f / 30f);
		GameScene.PlayerTouches(healthItem);
		Assert.Equal(health.maxHealth - 1, health.health);
		// Healing never goes over the maximum.
		GameScene.PlayerTouches(Spawn<ItemHealth>(GameScene.entities.itemHealth));
		Assert.Equal(health.maxHealth, health.health);

		GrenadeSlot grenades = GameScene.player.vehicle.GetGrenadeSlot();
		// Emptying the slot first makes the result the picked quantity capped by maxGrenades; with
		// a cap of 1, two grenades give 1.
		grenades.numGrenades = 0;
		ItemGrenade grenadeItem = Spawn<ItemGrenade>(GameScene.entities.itemGrenade);
		grenadeItem.quantity = 2;
		GameScene.PlayerTouches(grenadeItem);
		Assert.Equal(Mathf.Min(2, grenades.maxGrenades), grenades.numGrenades);

		// Defusers count toward the stage's defuser mission.
		GameScene.PlayerTouches(Spawn<ItemDefuser>(GameScene.entities.itemDefuser));
		Assert.Equal(1, game.defusers);
		// The mission's HUD text is read only after a frame has passed, when it shows one of the
		// stage's two defusers.
		EngineLoop.Step(1f / 30f);
		Assert.EndsWith(": 1/2", game.mainMission.GetHUDString());
		// Every item touched above has been removed from the scene.
		Assert.Empty(Object.FindObjectsOfType<Item>());
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void APowerUpWeaponServesUntilItsAmmoRunsOutAndInfiniteAmmoSavesBullets()
	{
		GameScene.Open();
		GameScene.Play();
		// Auto movement is off, so the player stays still and the enemy placed at a fixed offset
		// stays in range.
		GameScene.onFoot.isAutoMovementXEnabled = false;
		MamboBody body = GameScene.player.body;
		WeaponData pistol = body.weaponData;
		WeaponPowerUpData flameThrower = Resources.Load("Data/Items/WeaponPowerUps/WeaponPowerUpFlameThrower") as WeaponPowerUpData;
		int changes = 0;
		// Counts weapon changes: one when the power-up weapon is picked up and one when the
		// equipped weapon comes back.
		EventManager.instance.onWeaponChange.AddListener(() => changes++);

		ItemWeapon weaponItem = Object.Instantiate(GameScene.ItemPrefab<ItemWeapon>("ItemWeapon"));
		weaponItem.weaponData = flameThrower;
		EngineLoop.Step(1f / 30f);
		GameScene.PlayerTouches(weaponItem);
		Assert.Equal(flameThrower, body.weaponData);
		Assert.Equal(flameThrower.ammo, body.magazine.ammo);
		Assert.Equal(body.magazine.maxBullets, body.magazine.numBullets);
		Assert.Equal(1, changes);
		// The HUD message label shows the weapon's localized name only after another frame.
		EngineLoop.Step(1f / 30f);
		Assert.Equal(flameThrower.GetLocalizedName(), GameScene.hud.messageEntry.labelDescription.text);

		// Shooting at an enemy until the power-up weapon is empty brings back the equipped one.
		EnemyData data = Resources.Load("Data/Enemies/BossTank") as EnemyData;
		Enemy enemy = Object.Instantiate(GameScene.EnemyPrefab<Enemy>("Tank", data));
		enemy.transform.position = GameScene.player.transform.position + new Vector3(2f, 0f, 0f);
		EngineLoop.Run(0.1f);
		Animator trunk = GameScene.onFoot.trunkAnimator.animator;
		MamboStateTrunkAim aim = GameScene.State<MamboStateTrunkAim>(trunk);
		// Leaving two bullets lets 60 frames of aiming empty the power-up weapon, which brings
		// back the pistol.
		body.magazine.numBullets = 2;
		GameScene.Run(aim, trunk, 60);
		Assert.Equal(pistol, body.weaponData);
		// The equipped weapon comes back with a full magazine and fires on.
		Assert.Equal(pistol.ammo, body.magazine.ammo);
		// The pistol is refilled and then fires at least once, so its count lies between 1 and one
		// short of full.
		Assert.InRange(body.magazine.numBullets, 1, body.magazine.maxBullets - 1);
		Assert.Equal(2, changes);

		ItemInfiniteAmmo ammoItem = Spawn<ItemInfiniteAmmo>(GameScene.entities.itemInfiniteAmmo);
		// A single bullet before the pickup shows the refill; after that, shots keep raising
		// numShots while the magazine stays full.
		body.magazine.numBullets = 1;
		GameScene.PlayerTouches(ammoItem);
		Assert.True(body.IsPowerUpEnabled(MamboBody.MamboBodyPowerUpType.InfiniteAmmo));
		Assert.Equal(body.magazine.maxBullets, body.magazine.numBullets);
		int shots = GameScene.game.numShots;
		GameScene.Run(aim, trunk, 30);
		Assert.True(GameScene.game.numShots > shots);
		Assert.Equal(body.magazine.maxBullets, body.magazine.numBullets);
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void TimePicksExtendTheCountdownAndCoinsLeftAreCollectedAtVictory()
	{
		GameScene.Open("Data/Stages/Stage1-2");
		GameScene.Play();
		GameManager game = GameScene.game;
		float remaining = game.missionRemainingTime;
		GameScene.PlayerTouches(Spawn<ItemTime>(GameScene.entities.itemTime));
		// The countdown keeps running while the pickup is touched, so the gain comes out a little
		// under 5 seconds.
		Assert.InRange(game.missionRemainingTime, remaining + 4.9f, remaining + 5f);

		GameScene.entities.InstantiateMoney(3, new Vector3(12f, 4f, 0f));
		EngineLoop.Step(1f / 30f);
		Assert.Equal(3, Object.FindObjectsOfType<ItemCoin>().Length);
		game.Victory();
		EngineLoop.Step(1f / 30f);
		// Victory collects the three coins left in the stage, giving 3 money, and removes them.
		Assert.Equal(3, game.money);
		Assert.Empty(Object.FindObjectsOfType<ItemCoin>());
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void FastShotsDoubleTheRateOfFireAndTheMagnetDrawsNearItemsIn()
	{
		PlayerStats stats = GameScene.NewProfile();
		GlassesData glasses = Resources.Load("Data/Items/Glasses/GlassesCiclops") as GlassesData;
		// The glasses are equipped before Open, when the player's body is built from the
		// equipment.
		stats.Equip(glasses, glasses.GetDefaultSkin());
		GameScene.Open();
		GameScene.Play();
		GameScene.onFoot.isAutoMovementXEnabled = false;
		Mambo player = GameScene.player;

		// With the magnet, a coin within five units flies to the player, even one with no water
		// follower; one further off stays.
		ItemCoin near = Object.Instantiate(GameScene.entities.itemCoin, player.transform.position + new Vector3(4f, 0f, 0f), Quaternion.identity).GetComponent<ItemCoin>();
		near.waterFollower.enabled = false;
		// Without a water follower the near coin still has to reach the player.
		near.waterFollower = null;
		ItemCoin far = Object.Instantiate(GameScene.entities.itemCoin, player.transform.position + new Vector3(8f, 0f, 0f), Quaternion.identity).GetComponent<ItemCoin>();
		EngineLoop.Run(1f);
		Assert.Equal(player.transform.position, near.transform.position);
		// The far coin stays at its x position to three decimal places.
		Assert.Equal(player.transform.position.x + 8f, far.transform.position.x, 3);

		// Fast shots halve the time between shots.
		Enemy enemy = Object.Instantiate(GameScene.EnemyPrefab<Enemy>("Tank", Resources.Load("Data/Enemies/BossTank") as EnemyData));
		enemy.transform.position = player.transform.position + new Vector3(2f, 0f, 0f);
		// A 1000-bullet magazine keeps reloads from breaking into either 60-frame run.
		player.body.magazine.maxBullets = 1000;
		player.body.magazine.numBullets = 1000;
		EngineLoop.Run(0.1f);
		Animator trunk = GameScene.onFoot.trunkAnimator.animator;
		MamboStateTrunkAim aim = GameScene.State<MamboStateTrunkAim>(trunk);
		GameScene.Run(aim, trunk, 60);
		int shots = GameScene.game.numShots;
		GameScene.PlayerTouches(Spawn<ItemFastShots>(GameScene.entities.itemFastShots));
		Assert.True(player.body.IsPowerUpEnabled(MamboBody.MamboBodyPowerUpType.FastShots));
		GameScene.Run(aim, trunk, 60);
		// Fast shots should fire about twice the count of the first run: with 3 shots there, 5 to
		// 7.
		Assert.InRange(GameScene.game.numShots - shots, 2 * shots - 1, 2 * shots + 1);
		Assert.Equal("", GameScene.Errors());
	}
}
