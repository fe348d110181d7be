using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The player and the equipment (job 12): the body built from the equipped items and skills,
/// shooting, pumping, reloading, grenades, running, jumping and rolling, dodging, damage and death.
/// </summary>
public class PlayerTests : System.IDisposable
{
	public void Dispose()
	{
		GameScene.Leave();
	}

	static Enemy EnemyNearPlayer(Vector2 offset, string type = "HelicopterApache")
	{
		EnemyData data = Resources.Load("Data/Enemies/" + type) as EnemyData;
		Enemy enemy = Object.Instantiate(GameScene.EnemyPrefab<Enemy>("Apache", data));
		enemy.transform.position = GameScene.player.transform.position + (Vector3)offset;
		return enemy;
	}

	[Fact]
	public void TheBodyIsBuiltFromTheEquipmentAndShootsAndReloadsItsMagazine()
	{
		GameScene.Open();
		MamboBody body = GameScene.player.body;
		PlayerStats stats = PlayerStats.instance;

		// Stats are the sum over the equipped items; the weapon's sheet is drawn on the weapon part.
		int health = 0;
		foreach (PlayerItemData item in new PlayerItemData[] { body.headData, stats.equippedBandana.item, stats.equippedGlasses.item, body.trunkBodyData, stats.equippedTrunk.item, stats.equippedArmor.item, stats.equippedWeapon.item, stats.equippedLegs.item, stats.equippedBoots.item, stats.equippedGrenade.item })
		{
			health += item.GetCurrentStats().health.value;
		}
		Assert.Equal(health, body.equippedStats.health.value);
		Assert.Equal(health, GameScene.onFoot.healthBar.maxHealth);
		Assert.Equal(stats.equippedWeapon.item, body.weaponData);
		Assert.Equal(body.weaponData.spriteName, body.weapon.GetComponent<SpriteAnimationManager>().spriteName);
		Magazine magazine = body.magazine;
		Assert.Equal(body.equippedStats.magSize.value, magazine.maxBullets);
		Assert.Equal(magazine.maxBullets, magazine.numBullets);

		GameScene.Play();
		GameScene.onFoot.isAutoMovementXEnabled = false;
		Enemy enemy = EnemyNearPlayer(new Vector2(3f, 1f));
		// A full magazine is not reloaded.
		EventManager.instance.onReloadButtonClick.Invoke();
		EngineLoop.Step(1f / 30f);
		EngineLoop.Step(1f / 30f);
		Assert.False(GameScene.onFoot.trunkAnimator.animator.GetBool("reload"));
		Assert.Contains(enemy, GameScene.player.shootingTargets);
		int enemyHealth = enemy.healthBar.health;

		// The trunk aims at the target and fires at the weapon's rate.
		Animator trunk = GameScene.onFoot.trunkAnimator.animator;
		MamboStateTrunkAim aim = GameScene.State<MamboStateTrunkAim>(trunk);
		GameScene.Run(aim, trunk, 20);
		int shots = GameScene.game.numShots;
		Assert.InRange(shots, 2, 3);
		Assert.Equal(magazine.maxBullets - shots, magazine.numBullets);
		// Each shot deals the fire power, twice on a critical hit.
		int damage = GameScene.game.totalDamage;
		Assert.InRange(damage, shots * body.equippedStats.firePower.value, shots * body.equippedStats.firePower.value * 2);
		Assert.Equal(Mathf.Max(0, enemyHealth - damage), enemy.healthBar.health);
		// It keeps aiming while the target lives (critical hits may have killed it).
		Assert.Equal(enemy.healthBar.health > 0, trunk.GetBool("aimTargets"));

		// The reload button asks the trunk for a reload, which fills the magazine.
		EventManager.instance.onReloadButtonClick.Invoke();
		EngineLoop.Step(1f / 30f);
		Assert.True(trunk.GetBool("reload"));
		MamboStateTrunkReload reload = GameScene.State<MamboStateTrunkReload>(trunk);
		GameScene.Run(reload, trunk, 30);
		Assert.Equal(magazine.maxBullets, magazine.numBullets);
		Assert.False(trunk.GetBool("reload"));
		Assert.True(trunk.GetBool("animationEnd"));
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void AThrownGrenadeFliesAheadAndBlowsUpTheEnemiesThere()
	{
		GameScene.Open();
		GameScene.Play();
		GameScene.onFoot.isAutoMovementXEnabled = false;
		MamboBody body = GameScene.player.body;
		// The grenade prefab: it flies 4 units ahead at 8 units a second and blows up over 1.5.
		Gun grenade = body.grenadeData.gun;
		grenade.speed = 8f;
		grenade.range = 4f;
		grenade.hitRadius = 1.5f;
		grenade.areaDamage = true;
		Enemy near = EnemyNearPlayer(new Vector2(4.5f, 0.5f));
		Enemy far = EnemyNearPlayer(new Vector2(9f, 0f));
		EngineLoop.Step(1f / 30f);
		int grenades = body.grenadeSlot.numGrenades;

		EventManager.instance.onGrenadeButtonClick.Invoke();
		EngineLoop.Step(1f / 30f);
		Animator trunk = GameScene.onFoot.trunkAnimator.animator;
		Assert.True(trunk.GetBool("throwGrenade"));
		MamboStateTrunkThrowGrenadeEnd end = GameScene.State<MamboStateTrunkThrowGrenadeEnd>(trunk);
		Assert.Equal(grenades - 1, body.grenadeSlot.numGrenades);
		EngineLoop.Run(1f);

		Assert.True(near.healthBar.health < near.healthBar.maxHealth);
		Assert.Equal(far.healthBar.maxHealth, far.healthBar.health);
		end.OnStateExit(trunk, new AnimatorStateInfo(), 0);
		Assert.False(trunk.GetBool("throwingGrenade"));
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void SwipesMakeThePlayerJumpAndRollAndTouchingSpeedsTheRunUp()
	{
		GameScene.Open();
		MamboStateOnFootRun run = GameScene.Play();
		Animator animator = GameScene.onFoot.animator;
		MamboVehicleOnFoot onFoot = GameScene.onFoot;
		int jumps = 0;
		int rolls = 0;
		EventManager.instance.onVehicleJump.AddListener(() => jumps++);
		EventManager.instance.onVehicleRoll.AddListener(() => rolls++);

		GameScene.Run(run, animator, 2);
		Assert.True(GameScene.player.body.animationHelper.IsAnimationLegsRunPlaying());
		GameScene.Swipe(new Vector2(0f, 200f));
		GameScene.Run(run, animator, 1);
		Assert.Equal(1, jumps);
		Assert.Equal(onFoot.jumpVelocityY, GameScene.player.rigidBody.velocity.y);
		Assert.False(GameScene.player.body.animationHelper.IsAnimationLegsRunPlaying());

		GameScene.Land();
		GameScene.Run(run, animator, 10);
		GameScene.Swipe(new Vector2(0f, -200f));
		GameScene.Run(run, animator, 1);
		Assert.Equal(1, rolls);
		Assert.True(GameScene.player.isDodging);
		GameScene.Run(run, animator, 20);
		Assert.False(GameScene.player.isDodging);

		// The tutorial can forbid jumping; a swipe is then left unused and runs out.
		onFoot.canJump = false;
		GameScene.Swipe(new Vector2(0f, 200f));
		GameScene.Run(run, animator, 15);
		Assert.Equal(1, jumps);

		// Holding a finger down speeds the run up to its top speed.
		GameScene.player.transform.position = new Vector3(4f, 3f, 0f);
		onFoot.autoMovementVelocityX = 0f;
		GameScene.touch.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
		GameScene.Run(run, animator, 15);
		Assert.Equal(Mathf.Min(2f, onFoot.autoMovementMaxVelocityX), onFoot.autoMovementVelocityX, 1);
		// Letting go slows it down again.
		GameScene.touch.OnPointerUp(new UnityEngine.EventSystems.PointerEventData());
		GameScene.Run(run, animator, 15);
		Assert.True(onFoot.autoMovementVelocityX < Mathf.Min(2f, onFoot.autoMovementMaxVelocityX) - 1f);
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void HitsBringThePlayerDownThroughTheFallToTheMenu()
	{
		GameScene.Open();
		GameScene.Play();
		GameManager game = GameScene.game;
		MamboVehicleOnFoot onFoot = GameScene.onFoot;
		Animator animator = onFoot.animator;
		Gun gun = Object.Instantiate(GunManager.instance.gunDummy).GetComponent<Gun>();
		gun.firePower = 1;
		EngineLoop.Run(1f);

		// With luck at 99 every hit that can be dodged is.
		GameScene.player.body.equippedStats.luck.value = 99;
		GameScene.player.GunHit(gun);
		Assert.Equal(onFoot.healthBar.maxHealth, onFoot.healthBar.health);
		EngineLoop.Run(0.3f);
		GameScene.player.body.equippedStats.luck.value = 0;
		GameScene.player.GunHit(gun);
		Assert.Equal(onFoot.healthBar.maxHealth - 1, onFoot.healthBar.health);
		// A second hit straight after is ignored.
		EngineLoop.Run(0.3f);
		GameScene.player.GunHit(gun);
		Assert.Equal(onFoot.healthBar.maxHealth - 1, onFoot.healthBar.health);

		EngineLoop.Run(1f);
		gun.firePower = 1000;
		GameScene.player.GunHit(gun);
		Assert.Equal(0, onFoot.healthBar.health);
		Assert.True(animator.GetBool("preDie"));

		MamboStateOnFootPreDie preDie = GameScene.State<MamboStateOnFootPreDie>(animator);
		Assert.True(game.IsBulletTimeEnabled());
		GameScene.Run(preDie, animator, 80);
		Assert.True(animator.GetBool("die"));

		// The second chance was used already, so the fall goes on to death.
		game.diedOnce = true;
		animator.ResetTrigger("die");
		GameScene.State<MamboStateOnFootSecondChance>(animator);
		Assert.True(animator.GetBool("die"));
		MamboStateOnFootDie die = GameScene.State<MamboStateOnFootDie>(animator);
		Assert.True(game.IsPlayerDead());
		GameScene.Land();
		die.OnStateUpdate(animator, new AnimatorStateInfo(), 0);
		Assert.True(game.dieAnimationPlayed);
		for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "Menu"; i++)
		{
			EngineLoop.Step(1f / 30f);
		}
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void AShotgunHitsFiveTimesAShotPumpsAfterEachAndReloadsOneCartridgeAtATime()
	{
		PlayerStats stats = GameScene.NewProfile();
		WeaponData shotgun = InventoryData.instance.weapons.Find(w => w.ident == "WeaponShotgun");
		stats.Equip(shotgun, shotgun.GetDefaultSkin());
		GameScene.Open();
		GameScene.Play();
		GameScene.onFoot.isAutoMovementXEnabled = false;
		MamboBody body = GameScene.player.body;
		Magazine magazine = body.magazine;
		Enemy enemy = EnemyNearPlayer(new Vector2(3f, 1f), "BossTank");
		EngineLoop.Step(1f / 30f);
		EngineLoop.Step(1f / 30f);

		// One cartridge, five hits, then the pump is asked for.
		Animator trunk = GameScene.onFoot.trunkAnimator.animator;
		MamboStateTrunkAim aim = GameScene.State<MamboStateTrunkAim>(trunk);
		GameScene.Run(aim, trunk, 1);
		Assert.Equal(1, GameScene.game.numShots);
		Assert.Equal(magazine.maxBullets - 1, magazine.numBullets);
		Assert.InRange(enemy.healthBar.maxHealth - enemy.healthBar.health, 5 * body.equippedStats.firePower.value, 10 * body.equippedStats.firePower.value);
		Assert.True(trunk.GetBool("pump"));

		// The pump is pulled back and pushed forward, each in its own clip.
		MamboStateTrunkPumpBegin pumpBegin = GameScene.State<MamboStateTrunkPumpBegin>(trunk);
		Assert.False(trunk.GetBool("pump"));
		GameScene.Run(pumpBegin, trunk, 7);
		Assert.True(trunk.GetBool("animationEnd"));
		MamboStateTrunkPumpEnd pumpEnd = GameScene.State<MamboStateTrunkPumpEnd>(trunk);
		Assert.False(trunk.GetBool("animationEnd"));
		GameScene.Run(pumpEnd, trunk, 7);
		Assert.True(trunk.GetBool("animationEnd"));

		// Cartridges go in one by one, picking another while the magazine is not full.
		magazine.numBullets = magazine.maxBullets - 2;
		trunk.SetBool("reload", true);
		MamboStateTrunkReload reload = GameScene.State<MamboStateTrunkReload>(trunk);
		for (int i = 0; i < 30 && magazine.numBullets < magazine.maxBullets - 1; i++)
		{
			GameScene.Run(reload, trunk, 1);
		}
		Assert.Equal(magazine.maxBullets - 1, magazine.numBullets);
		Assert.True(trunk.GetBool("putAnotherOne"));
		GameScene.Run(reload, trunk, 40);
		Assert.Equal(magazine.maxBullets, magazine.numBullets);
		Assert.False(trunk.GetBool("putAnotherOne"));
		Assert.False(trunk.GetBool("reload"));
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void TheSkillsEnlargeTheMagazineSpeedTheReloadGiveAJumpInTheAirAndTheLaserBeamGrenades()
	{
		PlayerStats stats = GameScene.NewProfile();
		ArmorData armor = Resources.Load("Data/Items/Armors/ArmorHeavy") as ArmorData;
		stats.Equip(armor, armor.GetDefaultSkin());
		GlassesData glasses = MenuScene.Load<GlassesData>("Data/Items/Glasses/GlassesCiclops");
		stats.Equip(glasses, glasses.GetDefaultSkin());
		GameScene.Open();
		MamboBody body = GameScene.player.body;
		// The laser beam fills the grenade slot in place of the equipped grenade.
		Assert.Equal("GrenadeLaserBeamCiclops", body.grenadeSlot.data.ident);
		Assert.Equal(body.equippedStats.numGrenades.value, body.grenadeSlot.numGrenades);
		// Half as many bullets again, and a reload 1.6 times as fast.
		Assert.Equal(Mathf.RoundToInt(body.equippedStats.magSize.value * 1.5f), body.magazine.maxBullets);
		Assert.Equal(1.6f, GameScene.player.reloadSpeed);
		Assert.True(GameScene.onFoot.canDoubleJump);

		MamboStateOnFootRun run = GameScene.Play();
		Animator animator = GameScene.onFoot.animator;
		int jumps = 0;
		EventManager.instance.onVehicleJump.AddListener(() => jumps++);
		GameScene.Swipe(new Vector2(0f, 200f));
		GameScene.Run(run, animator, 1);
		GameScene.Touch(GameScene.onFoot.terrainCollider, "OnTriggerExit2D", GameScene.terrainSurface.GetComponent<Collider2D>());
		// In the air one more swipe up jumps again; a third does not.
		GameScene.Swipe(new Vector2(0f, 200f));
		GameScene.Run(run, animator, 1);
		Assert.Equal(2, jumps);
		GameScene.Swipe(new Vector2(0f, 200f));
		GameScene.Run(run, animator, 1);
		Assert.Equal(2, jumps);
		Assert.Equal("", GameScene.Errors());
	}
}
