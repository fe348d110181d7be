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

	[Fact]
	public void TheStageMissionsCountProgressAndSubMissionsKeepTheirSavedState()
	{
		GameScene.NewProfile();
		StageData stage = Resources.Load<StageData>("Data/Stages/Stage1-1");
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
}
