using System.Collections.Generic;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using Xunit;

/// <summary>
/// Enemy waves (job 10) through EnemyManager, fixed or random with the affinity matrix, and enemies
/// and their weapons (job 11): damage, death and its rewards, each weapon source's aim and bursts,
/// and the bosses' phases.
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

	/// <summary>
	/// A weapon firing bursts of the given shots, 0.1 s apart, the first burst after firstBurst
	/// seconds and the next ten seconds later. Its shots (named after the gun) crawl, so they stay
	/// where they were fired.
	/// </summary>
	static EnemyWeaponData Weapon(string gunName, int shots, float firstBurst, bool autoFire = true)
	{
		Gun gun = GameScene.GunPrefab(gunName, 0f, false);
		gun.speed = 0.01f;
		EnemyWeaponData weapon = (EnemyWeaponData)ScriptableObject.CreateInstance(typeof(EnemyWeaponData));
		weapon.autoFire = autoFire;
		weapon.gun = gun.transform;
		weapon.fireRange = new RangeFloat(0f, 30f);
		SetField(weapon, "shotsPerBurst", new RangeInt(shots, shots));
		SetField(weapon, "burstRate", new RangeFloat(10f, 10f));
		SetField(weapon, "firstBurstRate", new RangeFloat(firstBurst, firstBurst));
		return weapon;
	}

	static T Source<T>(Transform parent, Vector3 position, EnemyWeaponData weapon, System.Action<T> setUp = null) where T : EnemyWeaponSource
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.SetParent(parent, false);
		go.transform.position = position;
		T source = go.AddComponent<T>();
		source.weaponData = weapon;
		if (setUp != null)
		{
			setUp(source);
		}
		go.SetActive(true);
		return source;
	}

	static List<Vector2> Shots(string gunName)
	{
		List<Vector2> shots = new List<Vector2>();
		foreach (Gun gun in Object.FindObjectsOfType<Gun>())
		{
			if (gun.name.StartsWith(gunName))
			{
				shots.Add(gun.transform.position);
			}
		}
		shots.Sort((a, b) => a.x.CompareTo(b.x));
		return shots;
	}

	/// <summary>
	/// The stage begun with the player held still at the position.
	/// </summary>
	static void PlayHeldAt(Vector3 position)
	{
		GameScene.Open();
		GameScene.Play();
		GameScene.onFoot.isAutoMovementXEnabled = false;
		GameScene.player.transform.position = position;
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
			Assert.Single(squadron.FindAll(t => t == Enemy.Type.HelicopterApache));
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
		EnemyData data = Resources.Load("Data/Enemies/HelicopterApache") as EnemyData;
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
		Assert.DoesNotContain(enemy, Object.FindObjectsOfType<Enemy>());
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
		EnemyWeaponData weapon = (EnemyWeaponData)ScriptableObject.CreateInstance(typeof(EnemyWeaponData));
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

	[Fact]
	public void RandomSquadronsKeepApartEnemiesWithNoAffinity()
	{
		// Helicopters and submarines never go together; each goes well with its own kind. A
		// squadron's second enemy is the best of ten random tries, so it is of the other kind only
		// when all ten miss (1 in 1024), and the counts then force one more mixed squadron. Of
		// twenty squadrons, more than four mix in about one roll in a million; paired at random,
		// about half of them would.
		List<StageEnemyGroup> stageGroups = null;
		int stageSquadrons = 0;
		StageData stage = GameScene.Open("Data/Stages/Stage2-3", s =>
		{
			stageGroups = s.randomEnemies;
			stageSquadrons = s.numRandomSquadrons;
			s.randomEnemies = new List<StageEnemyGroup>
			{
				new StageEnemyGroup { type = Enemy.Type.HelicopterApache, num = 20, length = 8 },
				new StageEnemyGroup { type = Enemy.Type.SubmarineRocket, num = 20, length = 8 }
			};
			s.numRandomSquadrons = 20;
		});
		EngineLoop.Step(1f / 30f);
		stage.randomEnemies = stageGroups;
		stage.numRandomSquadrons = stageSquadrons;

		List<EnemyManager.EnemyInterval> intervals = GameScene.enemies.enemyIntervals;
		Assert.Equal(20, GameScene.enemies.numSquadrons);
		Assert.Equal(40, intervals.Count);
		int mixed = 0;
		for (int i = 0; i < intervals.Count; i += 2)
		{
			Assert.True(intervals[i].group.isNewSquadron);
			mixed += intervals[i].group.type == intervals[i + 1].group.type ? 0 : 1;
		}
		Assert.InRange(mixed, 0, 4);
	}

	[Fact]
	public void AimingSourcesTurnToThePlayerWithinTheirArcs()
	{
		PlayHeldAt(new Vector3(6f, 9f, 0f));
		// A gun pivot at rest pointing left, turning up to 45 degrees either way.
		EnemyWeaponSourceAim aim = Source<EnemyWeaponSourceAim>(null, new Vector3(12f, 3f, 0f), Weapon("AimShot", 1, 100f), s =>
		{
			s.startAngle = 180f;
			s.minAngle = -45f;
			s.maxAngle = 45f;
			s.angleSpeed = 3600f;
			s.weaponStartOffset = new Vector2(-1f, 0f);
		});
		// Three frames clockwise from straight down to straight left, each with its own muzzle; it
		// sets its own target.
		EnemyWeaponSourceSpriteAim sprite = Source<EnemyWeaponSourceSpriteAim>(null, new Vector3(12f, 8f, 0f), Weapon("SpriteShot", 1, 100f), s =>
		{
			s.autoTargetType = EnemyWeaponSource.AutoTargetType.None;
			s.spriteRenderer = s.gameObject.AddComponent<SpriteRenderer>();
			s.sprites = new List<Sprite> { GameScene.Blank<Sprite>("Down"), GameScene.Blank<Sprite>("DownLeft"), GameScene.Blank<Sprite>("Left") };
			s.fromAngle = 90f;
			s.toAngle = 180f;
			s.burstOffsets = new List<Vector2> { new Vector2(0f, -1f), new Vector2(-0.7f, -0.7f), new Vector2(-1f, 0f) };
			s.burstDirections = new List<Vector2> { Vector2.down, new Vector2(-1f, -1f), Vector2.left };
		});
		EngineLoop.Step(1f / 30f);
		EngineLoop.Step(1f / 30f);

		// Up and to the left: the pivot turns 45 degrees clockwise and its muzzle aims at him.
		Assert.Equal(11.29f, aim.weaponStartPosition.x, 2);
		Assert.Equal(3.71f, aim.weaponStartPosition.y, 2);
		Assert.Equal(6f, aim.weaponTargetPosition.x, 1);
		Assert.Equal(9f, aim.weaponTargetPosition.y, 1);
		// Straight above the pivot, past its arc: it stays at the limit and shoots along it. Above
		// the sprite source, outside its arc, that shows the nearer end frame and holds fire.
		GameScene.player.transform.position = new Vector3(12f, 9f, 0f);
		EngineLoop.Step(1f / 30f);
		Vector2 aimDirection = (aim.weaponTargetPosition - aim.weaponStartPosition).normalized;
		Assert.Equal(-0.707f, aimDirection.x, 2);
		Assert.Equal(0.707f, aimDirection.y, 2);
		Assert.Equal(2, sprite.GetAimIndex());
		Assert.False(sprite.canAutoFire);

		// Below, down-left and left of the sprite source: one frame each, fired from its muzzle
		// within the fire cone of its direction.
		Vector3[] places = { new Vector3(12f, 3f, 0f), new Vector3(6f, 3f, 0f), new Vector3(6f, 8f, 0f) };
		for (int i = 0; i < places.Length; i++)
		{
			GameScene.player.transform.position = places[i];
			EngineLoop.Step(1f / 30f);
			Assert.Equal(i, sprite.GetAimIndex());
			Assert.Equal(sprite.sprites[i], sprite.spriteRenderer.sprite);
			Assert.True(sprite.canAutoFire);
			Assert.Equal(new Vector2(12f, 8f) + sprite.burstOffsets[i], sprite.weaponStartPosition);
			Assert.InRange(Vector2.Angle(sprite.burstDirections[i], sprite.weaponTargetPosition - sprite.weaponStartPosition), 0f, 5.01f);
		}
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void EachSourceFiresTheShotsOfABurstFromItsOwnPoints()
	{
		PlayHeldAt(new Vector3(6f, 3f, 0f));
		// Two muzzles fired in turn, after a half-second warning.
		Transform warning = new GameObject("Warning").transform;
		EnemyWeaponSourceFixedDouble pair = Source<EnemyWeaponSourceFixedDouble>(null, new Vector3(12f, 6f, 0f), Weapon("PairShot", 3, 0.2f), s =>
		{
			s.sourcePosition1 = new Vector2(-1f, 0f);
			s.sourcePosition2 = new Vector2(1f, 0f);
			s.warningSignal = warning;
			s.warningDuration = 0.5f;
		});
		// The muzzle nearest the player, and one of two at random.
		Source<EnemyWeaponSourceNearest>(null, new Vector3(3f, 7f, 0f), Weapon("NearShot", 2, 0.2f), s => s.offsets = new List<Vector2> { new Vector2(-2f, 0f), new Vector2(2f, 0f) });
		Source<EnemyWeaponSourceRandom>(null, new Vector3(15f, 5f, 0f), Weapon("RandomShot", 4, 0.2f), s => s.randomOffsets = new List<Vector2> { new Vector2(0f, 1f), new Vector2(0f, -1f) });

		EngineLoop.Run(0.3f);
		Assert.True(warning.gameObject.activeSelf);
		Assert.True(pair.isFiringBurst);
		Assert.Empty(Shots("PairShot"));
		EngineLoop.Run(0.8f);
		Assert.False(warning.gameObject.activeSelf);
		Assert.False(pair.isFiringBurst);

		List<Vector2> pairShots = Shots("PairShot");
		Assert.Equal(3, pairShots.Count);
		Assert.Equal(11f, pairShots[0].x, 1);
		Assert.Equal(11f, pairShots[1].x, 1);
		Assert.Equal(13f, pairShots[2].x, 1);
		List<Vector2> nearShots = Shots("NearShot");
		Assert.Equal(2, nearShots.Count);
		Assert.All(nearShots, shot => Assert.Equal(5f, shot.x, 1));
		List<Vector2> randomShots = Shots("RandomShot");
		Assert.Equal(4, randomShots.Count);
		Assert.All(randomShots, shot => Assert.Equal(1f, Mathf.Abs(shot.y - 5f), 1));
		// The next burst waits for the burst rate.
		EngineLoop.Run(2f);
		Assert.Equal(3, Shots("PairShot").Count);
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void ShotsSpreadAroundThePlayerAndASourceTurnedOffMidBurstFiresAgain()
	{
		PlayHeldAt(new Vector3(6f, 3f, 0f));
		EnemyWeaponData weapon = Weapon("SpreadShot", 4, 0.2f);
		weapon.firePower = 2;
		weapon.angleDispersion = 20f;
		// Four shots of 2 every ten seconds.
		Assert.Equal(0.8f, weapon.GetDPSForDifficulty(0.5f), 3);
		Transform warning = new GameObject("Warning").transform;
		EnemyWeaponSourceFixed source = Source<EnemyWeaponSourceFixed>(null, new Vector3(12f, 3f, 0f), weapon, s =>
		{
			s.warningSignal = warning;
			s.warningDuration = 0.5f;
		});

		// Turned off during its warning and on again, it warns anew and fires.
		EngineLoop.Run(0.3f);
		Assert.True(warning.gameObject.activeSelf);
		source.enabled = false;
		Assert.False(warning.gameObject.activeSelf);
		source.enabled = true;
		EngineLoop.Run(1f);
		Gun[] shots = System.Array.FindAll(Object.FindObjectsOfType<Gun>(), g => g.name.StartsWith("SpreadShot"));
		Assert.Equal(4, shots.Length);
		// Each aims within half the dispersion of the player, at his range.
		foreach (Gun shot in shots)
		{
			Vector2 aim = shot.targetPosition - new Vector2(12f, 3f);
			Assert.Equal(6f, aim.magnitude, 2);
			Assert.InRange(Vector2.Angle(Vector2.left, aim), 0f, 10.01f);
		}
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void KillsOnAnEventPayNoCoinsAndEnemiesNotKilledAreMercies()
	{
		GameScene.Open("Data/Stages/Event1Easy");
		GameScene.Play();
		EnemyData data = Resources.Load("Data/Enemies/HelicopterApache") as EnemyData;
		Enemy killed = Object.Instantiate(GameScene.EnemyPrefab<Enemy>("Apache", data));
		Enemy scenery = Object.Instantiate(GameScene.EnemyPrefab<Enemy>("Scenery", data));
		scenery.countAsKill = false;
		EngineLoop.Step(1f / 30f);

		KillAll();
		EngineLoop.Run(0.5f);
		// Only the one counted as a kill is; events pay no coins.
		Assert.Equal(1, GameScene.game.GetNumKills());
		Assert.Empty(Object.FindObjectsOfType<ItemCoin>());
		Assert.Equal(0, GameScene.game.GetNumMercies());

		// One that leaves the field without being killed is spared.
		Enemy spared = Object.Instantiate(GameScene.EnemyPrefab<Enemy>("Spared", data));
		EngineLoop.Step(1f / 30f);
		Object.Destroy(spared.gameObject);
		EngineLoop.Step(1f / 30f);
		Assert.Equal(1, GameScene.game.GetNumMercies());
		Assert.Equal("", GameScene.Errors());
	}

	/// <summary>
	/// A boss as its prefab holds it, to the right of the view, with its weapon sources.
	/// </summary>
	static T Boss<T>(string name, Vector3 position) where T : Enemy
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Collider2D>();
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<Animator>();
		go.SetActive(false);
		go.tag = "Enemy";
		go.transform.position = position;
		T boss = go.AddComponent<T>();
		boss.data = Resources.Load("Data/Enemies/BossTank") as EnemyData;
		boss.autoTargetColliderOffset = false;
		return boss;
	}

	[Fact]
	public void TheDroidComesInFiresThreeWarnedBurstsJumpsAndWalksBackLobbingMortars()
	{
		PlayHeldAt(new Vector3(6f, 3f, 0f));
		EnemyBossDroid droid = Boss<EnemyBossDroid>("Droid", new Vector3(20f, 3f, 0f));
		droid.skeletonAnimation = droid.gameObject.AddComponent<SkeletonAnimation>();
		droid.skeletonAnimation.loop = true;
		droid.skeletonAnimation.AnimationName = "walking";
		droid.droidRigidBody2D = droid.GetComponent<Rigidbody2D>();
		droid.footFrontNode = GameScene.Child<Transform>(droid.transform, "FootFront");
		droid.footBackNode = GameScene.Child<Transform>(droid.transform, "FootBack");
		droid.footFrontAudioSource = GameScene.Child<AudioSource>(droid.transform, "StepFront");
		droid.footFrontAudioSource.clip = GameScene.Blank<AudioClip>("DroidStep");
		droid.footBackAudioSource = GameScene.Child<AudioSource>(droid.transform, "StepBack");
		droid.weaponSourceMachineGun = Source<EnemyWeaponSourceFixedDouble>(droid.transform, droid.transform.position, Weapon("DroidGun", 3, 100f, false));
		droid.weaponSourceMortar = Source<EnemyWeaponSourceFixed>(droid.transform, droid.transform.position, Weapon("DroidMortar", 1, 100f, false));
		droid.horizontalStayMovement = droid.gameObject.AddComponent<HorizontalStayMovement>();
		droid.horizontalStayMovement.movementX = 13f;
		droid.horizontalStayMovement.speed = 10f;
		droid = Object.Instantiate(droid); // as EnemyManager.InstantiateEnemy makes it from its prefab
		droid.gameObject.SetActive(true);
		Animator animator = droid.GetComponent<Animator>();

		// It walks in to its place and starts aiming.
		EnemyBossDroidEntry entry = GameScene.State<EnemyBossDroidEntry>(animator);
		for (int i = 0; i < 60 && !animator.GetBool("aim"); i++)
		{
			GameScene.Run(entry, animator, 1);
		}
		Assert.Equal(13f, droid.transform.position.x);
		Assert.False(droid.horizontalStayMovement.enabled);

		// Three machine-gun bursts, each warned of a second before, then the jump.
		EnemyBossDroidAim aim = GameScene.State<EnemyBossDroidAim>(animator);
		float warning = 0f;
		for (int i = 0; i < 450 && !animator.GetBool("jump"); i++)
		{
			GameScene.Run(aim, animator, 1);
			warning = Mathf.Max(warning, droid.skeletonAnimation.skeleton.FindSlot("warningAttack").A);
		}
		Assert.True(animator.GetBool("jump"));
		Assert.Equal(9, Shots("DroidGun").Count);
		Assert.True(warning > 0.5f);

		// Landed further on, it walks back to its place, lobbing a mortar every second or so
		// after the first two.
		droid.transform.position = new Vector3(19f, 3f, 0f);
		animator.ResetTrigger("aim");
		EnemyBossDroidBack back = GameScene.State<EnemyBossDroidBack>(animator);
		for (int i = 0; i < 120 && !animator.GetBool("aim"); i++)
		{
			GameScene.Run(back, animator, 1);
		}
		Assert.Equal(13f, droid.transform.position.x);
		Assert.Single(Shots("DroidMortar"));
		Assert.Equal("walking", droid.skeletonAnimation.AnimationName);
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void TheAirbusOpensItsRampDropsThreeBarrelsAndClosesIt()
	{
		PlayHeldAt(new Vector3(6f, 3f, 0f));
		EnemyBossAirbus airbus = Boss<EnemyBossAirbus>("Airbus", new Vector3(12f, 8f, 0f));
		airbus.ramp = GameScene.Child<Transform>(airbus.transform, "Ramp");
		airbus.weaponBarrel = Source<EnemyWeaponSourceFixed>(airbus.transform, airbus.transform.position, Weapon("Barrel", 1, 100f, false));
		airbus.weaponMachineGun = Source<EnemyWeaponSourceFixed>(airbus.transform, airbus.transform.position, Weapon("AirbusGun", 1, 100f));
		airbus.gameObject.SetActive(true);
		float start = Time.time;

		// The ramp opens 3 s in, after a wait of 5 to 8 s, in 3 s; the machine gun then holds fire.
		while (airbus.weaponMachineGun.canAutoFire && Time.time - start < 20f)
		{
			EngineLoop.Step(1f / 30f);
		}
		Assert.InRange(Time.time - start, 11f, 14.2f);
		Assert.Equal(60f, airbus.ramp.eulerAngles.z, 1);
		Assert.Empty(Shots("Barrel"));

		// Three barrels 2 to 3.5 s apart, then it closes, and the machine gun fires again.
		while (!airbus.weaponMachineGun.canAutoFire && Time.time - start < 40f)
		{
			EngineLoop.Step(1f / 30f);
		}
		Assert.Equal(3, Shots("Barrel").Count);
		Assert.Equal(0f, airbus.ramp.eulerAngles.z, 1);
		Assert.Equal("", GameScene.Errors());
	}
}
