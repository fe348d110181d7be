using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Enemy waves (job 10) through EnemyManager, and enemies and their weapons (job 11): damage,
/// death and its rewards, and a weapon source's shots reaching the player.
/// </summary>
public class EnemyTests : System.IDisposable
{
	public void Dispose()
	{
		GameScene.Leave();
	}

	static void KillAll()
	{
		Gun gun = Object.Instantiate(GunManager.instance.gunDummy).GetComponent<Gun>();
		gun.firePower = 100000;
		foreach (GameObject enemy in EnemyManager.instance.GetEnemiesInScene())
		{
			enemy.GetComponent<Enemy>().GunHit(gun);
		}
		Object.Destroy(gun.gameObject);
	}

	static void SetField(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	[Fact]
	public void SquadronsComeWithTheDistanceRunAndWaitForTheFieldToBeCleared()
	{
		GameScene.Open("Data/Stages/Stage1-1", GameScene.GiveEnemyPrefabs);
		EnemyManager manager = GameScene.enemies;
		int cleared = 0;
		EventManager.instance.onEnemySquadronCleared.AddListener(() => cleared++);
		GameScene.Play();
		// Soldiers and a surprise box; a helicopter; soldiers and a box.
		Assert.Equal(3, manager.numSquadrons);
		Assert.Equal(10, manager.GetNumRemainingEnemies());

		// Nothing comes before the stage's start offset of 20 has been run.
		while (manager.spawnDistance < 19f)
		{
			EngineLoop.Step(1f / 30f);
		}
		Assert.Empty(manager.GetEnemiesInScene());
		Assert.True(GameScene.terrain.terrainSpeed > 0f);

		EngineLoop.Run(30f);
		Assert.Equal(4, manager.GetEnemiesInScene().Length);
		Assert.Equal(6, manager.GetNumRemainingEnemies());
		// The next squadron waits, and the distance does not count meanwhile.
		float distance = manager.spawnDistance;
		EngineLoop.Run(5f);
		Assert.Equal(distance, manager.spawnDistance);

		KillAll();
		EngineLoop.Run(1f);
		Assert.Equal(1, manager.numSquadronsCleared);
		Assert.Equal(1, cleared);
		EngineLoop.Run(20f);
		Assert.Equal(Enemy.Type.HelicopterApache, manager.GetEnemiesInScene()[0].GetComponent<Enemy>().data.type);
		Assert.Equal(4, GameScene.game.GetNumKills());
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void RandomSquadronsShareOutTheStageEnemies()
	{
		GameScene.Open("Data/Stages/Stage2-3", GameScene.GiveEnemyPrefabs);
		EnemyManager manager = GameScene.enemies;
		EngineLoop.Step(1f / 30f);

		// Six soldiers and three helicopters over three squadrons: two and one in each, one enemy
		// to an interval of 8.
		Assert.Equal(3, manager.numSquadrons);
		Assert.Equal(9, manager.enemyIntervals.Count);
		List<List<Enemy.Type>> squadrons = new List<List<Enemy.Type>>();
		foreach (EnemyManager.EnemyInterval interval in manager.enemyIntervals)
		{
			if (interval.group.isNewSquadron)
			{
				squadrons.Add(new List<Enemy.Type>());
			}
			Assert.Equal(1, interval.group.num);
			Assert.Equal(8, interval.toDistance - interval.fromDistance);
			squadrons[squadrons.Count - 1].Add(interval.group.type);
		}
		Assert.Equal(3, squadrons.Count);
		foreach (List<Enemy.Type> squadron in squadrons)
		{
			Assert.Equal(2, squadron.FindAll(t => t == Enemy.Type.SoldierPistol).Count);
			Assert.Equal(1, squadron.FindAll(t => t == Enemy.Type.HelicopterApache).Count);
		}
		Assert.Equal(20, manager.enemyIntervals[0].fromDistance);
		// The stage's own groups are left as they were.
		Assert.Equal(6, GameScene.game.stage.randomEnemies[0].num);
	}

	[Fact]
	public void AnEnemyTakesDamageDiesPaysItsCoinsAndCountsAKill()
	{
		StageData stage = GameScene.Open();
		GameScene.Play();
		EnemyData data = Resources.Load<EnemyData>("Data/Enemies/HelicopterApache");
		Enemy enemy = Object.Instantiate(GameScene.EnemyPrefab<Enemy>("Apache", data));
		enemy.transform.position = new Vector3(10f, 8f, 0f);
		EngineLoop.Step(1f / 30f);

		int health = Mathf.FloorToInt(data.healthFactor * stage.GetEnemyHealthMultiplier(PlayerStats.instance.GetEquippedDPS()));
		Assert.Equal(health, enemy.healthBar.maxHealth);
		Assert.True(enemy.CanBeShot());

		Gun gun = Object.Instantiate(GunManager.instance.gunDummy).GetComponent<Gun>();
		gun.firePower = 1;
		enemy.GunHit(gun);
		gun.isCritical = true;
		enemy.GunHit(gun);
		// A critical hit counts twice.
		Assert.Equal(health - 3, enemy.healthBar.health);
		Assert.Equal(3, GameScene.game.totalDamage);

		gun.firePower = health;
		enemy.GunHit(gun);
		Assert.Equal(0, enemy.healthBar.health);
		Assert.False(enemy.CanBeShot());
		Assert.Equal(1, GameScene.game.GetNumKills());
		Assert.Equal(data.coins, Object.FindObjectsOfType<ItemCoin>().Length);

		// The coins pop out, fall back to the ground and are the player's when picked up.
		EngineLoop.Run(0.5f);
		Assert.Null(GameObject.Find("Apache(Clone)"));
		foreach (ItemCoin coin in Object.FindObjectsOfType<ItemCoin>())
		{
			GameScene.PlayerTouches(coin);
		}
		EngineLoop.Step(1f / 30f);
		Assert.Equal(data.coins, GameScene.game.money);
		Assert.Empty(Object.FindObjectsOfType<ItemCoin>());
		Assert.Equal(0, GameScene.game.GetNumMercies());
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void AnEnemyWeaponSourceFiresBurstsThatFlyToThePlayerAndHurtHim()
	{
		GameScene.Open();
		GameScene.Play();
		// The player holds still, so every shot flies as long.
		GameScene.onFoot.isAutoMovementXEnabled = false;
		GameScene.player.transform.position = new Vector3(6f, 3f, 0f);
		Gun bullet = GameScene.GunPrefab("Bullet", 0.5f, false);
		bullet.speed = 20f;
		bullet.canBeDodged = false;
		bullet.homing = true;
		EnemyWeaponData weapon = ScriptableObject.CreateInstance<EnemyWeaponData>();
		weapon.autoFire = true;
		weapon.gun = bullet.transform;
		weapon.firePower = 2;
		weapon.fireRange = new RangeFloat(0f, 30f);
		SetField(weapon, "shotsPerBurst", new RangeInt(1, 1));
		SetField(weapon, "burstRate", new RangeFloat(1f, 1f));
		SetField(weapon, "firstBurstRate", new RangeFloat(0.5f, 0.5f));

		GameObject shooter = new GameObject("Shooter");
		shooter.SetActive(false);
		shooter.transform.position = new Vector3(14f, 8f, 0f);
		EnemyWeaponSourceFixed source = shooter.AddComponent<EnemyWeaponSourceFixed>();
		source.weaponData = weapon;
		shooter.SetActive(true);

		HealthBar health = GameScene.onFoot.healthBar;
		int full = health.health;
		for (int i = 0; i < 90 && health.health == full; i++)
		{
			EngineLoop.Step(1f / 30f);
		}
		// Each hit takes the weapon's fire power; the next burst comes a second later.
		Assert.Equal(full - 2, health.health);
		EngineLoop.Run(0.9f);
		Assert.Equal(full - 2, health.health);
		EngineLoop.Run(0.2f);
		Assert.Equal(full - 4, health.health);
		Assert.Equal("", GameScene.Errors());
	}
}
