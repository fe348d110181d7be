using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Missions (job 8): the missions GameManager adds from the stage data, their texts and saved
/// state, and the rule of each mission kind.
/// </summary>
public class MissionTests : System.IDisposable
{
	public void Dispose()
	{
		GameScene.Leave();
	}

	/// <summary>
	/// A mission of the kind added to the game beside the stage's own, with its data and arguments.
	/// </summary>
	static T Add<T>(int arg1, int arg2 = 0) where T : Mission
	{
		T mission = GameScene.game.gameObject.AddComponent<T>();
		mission.data = Resources.Load("Data/Missions/" + typeof(T).Name) as MissionData;
		mission.arg1 = arg1;
		mission.arg2 = arg2;
		return mission;
	}

	[Fact]
	public void TheStageMissionsCountProgressAndSubMissionsKeepTheirSavedState()
	{
		GameScene.NewProfile();
		StageData stage = Resources.Load("Data/Stages/Stage1-1") as StageData;
		PlayerStats.StageCampaignProgress progress = stage.GetCampaignProgress();
		progress.mission1Completed = true;
		progress.mission2Completed = true;
		GameScene.Open();
		GameManager game = GameScene.game;

		// The main mission can be played again; a sub-mission done before stays done and paid.
		Assert.False(game.mainMission.isComplete);
		Assert.True(game.mainMission.isRewarded);
		Assert.True(game.subMission1.isComplete);
		Assert.True(game.subMission1.isRewarded);
		Assert.False(game.subMission2.isComplete);
		Assert.False(game.subMission2.isRewarded);

		GameScene.Play();
		game.money = 5;
		EngineLoop.Step(1f / 30f);
		Assert.EndsWith(": 5/20", game.subMission2.GetHUDString());
		Assert.Contains("20", game.subMission2.GetBaseString());
		Assert.False(game.subMission2.isComplete);

		game.money = 20;
		EngineLoop.Step(1f / 30f);
		Assert.True(game.subMission2.isComplete);
		Assert.Equal(game.subMission2.GetBaseString(), game.subMission2.GetHUDString());
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void ATimedStageFailsWhenItsTimeRunsOutAndTimePickupsExtendIt()
	{
		GameScene.Open("Data/Stages/Stage1-2", GameScene.GiveEnemyPrefabs);
		GameManager game = GameScene.game;
		Assert.Equal(120f, game.missionRemainingTime);
		bool expired = false;
		EventManager.instance.onMissionTimeExpired.AddListener(() => expired = true);

		GameScene.Play();
		EngineLoop.Run(10f);
		Assert.InRange(game.missionRemainingTime, 109.5f, 110.5f);
		game.AddMissionRemainingTime(5f);
		Assert.InRange(game.missionRemainingTime, 114.5f, 115.5f);

		EngineLoop.Run(116f);
		Assert.Equal(0f, game.missionRemainingTime);
		Assert.True(expired);
		// Enemies were still about, so the main mission failed.
		Assert.NotEmpty(EnemyManager.instance.GetEnemiesInScene());
		Assert.True(game.mainMission.isFailed);
		Assert.False(game.mainMission.isComplete);
		// An expired timer is not started again.
		game.AddMissionRemainingTime(5f);
		Assert.Equal(0f, game.missionRemainingTime);
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void KillingAllEnemiesFailsOnMercyAndCombosCompleteOnTheirBest()
	{
		GameScene.Open("Data/Stages/Stage2-3");
		GameManager game = GameScene.game;
		GameScene.Play();

		// Three kills chained, with 120 damage dealt before the last two.
		game.AddKill(new EnemyKill(Enemy.Type.SoldierPistol, VehicleData.Type.OnFoot, false));
		game.AddDamage(60);
		game.AddKill(new EnemyKill(Enemy.Type.SoldierPistol, VehicleData.Type.OnFoot, false));
		game.AddDamage(60);
		game.AddKill(new EnemyKill(Enemy.Type.SoldierPistol, VehicleData.Type.OnFoot, false));
		EngineLoop.Step(1f / 30f);
		Assert.True(game.subMission1.isComplete);
		Assert.True(game.subMission2.isComplete);
		Assert.False(game.mainMission.isFailed);

		// An enemy that leaves unharmed is a mercy, and the main mission can no longer be won.
		game.AddMercy(new EnemyMercy(Enemy.Type.JetSki));
		EngineLoop.Step(1f / 30f);
		Assert.True(game.mainMission.isFailed);
		Assert.False(game.mainMission.isComplete);
	}

	[Fact]
	public void ShotLimitsAndFullHealthAreJudgedAtVictory()
	{
		GameScene.Open("Data/Stages/Stage1-2");
		GameManager game = GameScene.game;
		MissionNumShotsLessThan shots = game.gameObject.AddComponent<MissionNumShotsLessThan>();
		shots.arg1 = 3;
		GameScene.Play();

		game.numShots = 3;
		EngineLoop.Step(1f / 30f);
		Assert.False(shots.isFailed);
		GameScene.onFoot.healthBar.health -= 1;
		game.Victory();
		EngineLoop.Step(1f / 30f);
		// Three shots are within the limit; the health lost keeps full health from completing.
		Assert.True(shots.isComplete);
		Assert.False(game.subMission2.isComplete);

		game.numShots = 4;
		EngineLoop.Step(1f / 30f);
		Assert.True(shots.isFailed);

		GameScene.onFoot.healthBar.health = GameScene.onFoot.healthBar.maxHealth;
		EngineLoop.Step(1f / 30f);
		Assert.True(game.subMission2.isComplete);
	}

	[Fact]
	public void KillMissionsCountOnlyTheKillsOfTheirKind()
	{
		// Stage 1-3: 500 damage dealt, 3 kills by grenade.
		GameScene.Open("Data/Stages/Stage1-3");
		GameManager game = GameScene.game;
		Mission damage = game.subMission1;
		Mission byGrenade = game.subMission2;
		Mission byType = Add<MissionKillEnemiesByType>((int)Enemy.Type.HelicopterApache, 2);
		Mission onVehicle = Add<MissionKillEnemiesOnVehicle>((int)VehicleData.Type.Horse, 1);
		Mission inARow = Add<MissionKillEnemiesInARow>(2);
		GameScene.Play();

		// A helicopter brought down by a grenade on foot.
		Enemy enemy = Object.Instantiate(GameScene.EnemyPrefab<Enemy>("Apache", Resources.Load("Data/Enemies/HelicopterApache") as EnemyData));
		EngineLoop.Step(1f / 30f);
		Gun grenade = Object.Instantiate(GunManager.instance.gunDummy).GetComponent<Gun>();
		grenade.firePower = enemy.healthBar.maxHealth;
		grenade.isGrenadeGun = true;
		enemy.GunHit(grenade);
		EngineLoop.Step(1f / 30f);
		Assert.EndsWith(": 1/3", byGrenade.GetHUDString());
		Assert.EndsWith(": 1/2", byType.GetHUDString());
		Assert.EndsWith(": 0/1", onVehicle.GetHUDString());
		Assert.False(inARow.isComplete);

		// Two soldiers at once make a streak but are not of the type.
		game.AddKill(new EnemyKill(Enemy.Type.SoldierPistol, VehicleData.Type.OnFoot, true));
		game.AddKill(new EnemyKill(Enemy.Type.SoldierPistol, VehicleData.Type.OnFoot, true));
		EngineLoop.Step(1f / 30f);
		Assert.True(inARow.isComplete);
		Assert.True(byGrenade.isComplete);
		Assert.False(byType.isComplete);

		// A helicopter from the horse.
		game.AddKill(new EnemyKill(Enemy.Type.HelicopterApache, VehicleData.Type.Horse, false));
		EngineLoop.Step(1f / 30f);
		Assert.True(byType.isComplete);
		Assert.True(onVehicle.isComplete);
		Assert.Equal(byType.GetBaseString(), byType.GetHUDString());

		Assert.False(damage.isComplete);
		game.AddDamage(500 - game.totalDamage);
		EngineLoop.Step(1f / 30f);
		Assert.True(damage.isComplete);
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void TimeAttackFailsWhenItsTimeRunsOutAndVehicleTimeAddsUpOnThatVehicle()
	{
		GameScene.Open();
		GameManager game = GameScene.game;
		Mission quick = Add<MissionTimeAttack>(3);
		Mission slow = Add<MissionTimeAttack>(60);
		Mission onFoot = Add<MissionVehicleDuration>((int)VehicleData.Type.OnFoot, 2);
		Mission onHorse = Add<MissionVehicleDuration>((int)VehicleData.Type.Horse, 2);
		GameScene.Play();

		EngineLoop.Run(1f);
		Assert.EndsWith(": 2s", quick.GetHUDString());
		Assert.False(onFoot.isComplete);
		EngineLoop.Run(2.2f);
		Assert.True(quick.isFailed);
		Assert.True(onFoot.isComplete);
		Assert.False(onHorse.isComplete);

		// Victory completes a time attack only within its time.
		game.Victory();
		EngineLoop.Step(1f / 30f);
		Assert.False(quick.isComplete);
		Assert.True(slow.isComplete);
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void ADefuserStageShortOfDefusersFailsOnceNoneAreLeftAndHeadsForTheGoal()
	{
		// Stage 2-1 needs 2 defusers; here its enemies are all gone.
		List<StageEnemyGroup> stageEnemies = null;
		StageData stage = GameScene.Open("Data/Stages/Stage2-1", s =>
		{
			stageEnemies = s.enemies;
			s.enemies = new List<StageEnemyGroup>();
		});
		ItemDefuser first = Object.Instantiate(GameScene.entities.itemDefuser).GetComponent<ItemDefuser>();
		ItemDefuser last = Object.Instantiate(GameScene.entities.itemDefuser).GetComponent<ItemDefuser>();
		MamboStateOnFootRun run = GameScene.Play();
		stage.enemies = stageEnemies;
		GameManager game = GameScene.game;
		Animator animator = GameScene.onFoot.animator;

		GameScene.PlayerTouches(first);
		GameScene.Run(run, animator, 1);
		// The other defuser is still lying about.
		Assert.False(game.mainMission.isFailed);
		Assert.False(animator.GetBool("preVictory"));

		Object.Destroy(last.gameObject);
		GameScene.Run(run, animator, 2);
		Assert.True(game.mainMission.isFailed);
		Assert.False(game.mainMission.isComplete);
		Assert.True(animator.GetBool("preVictory"));
		Assert.Equal("", GameScene.Errors());
	}
}
