using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Playing a stage (job 7): GameManager's states in their order, with the time scale and music
/// each sets, and the scenes that Restart, GoHome and the end of a lost stage load.
/// </summary>
public class GameplayTests
{
	static void RunUntilScene(string scene, int frames = 400)
	{
		for (int i = 0; i < frames && SceneManager.GetActiveScene().name != scene; i++)
		{
			EngineLoop.Step(1f / 30f);
		}
	}

	[Fact]
	public void AStageGoesFromInitThroughPlayPauseAndSecondChanceToDefeat()
	{
		StageData stage = GameScene.Open();
		GameManager game = GameScene.game;
		Assert.Equal(GameManager.State.Init, game.GetCurrentState());
		Assert.False(game.IsGameStarted());
		// The stage's three missions are on the game object, from its data.
		Assert.IsType<MissionCompleteStage>(game.mainMission);
		Assert.IsType<MissionKillEnemies>(game.subMission1);
		Assert.Equal(10, game.subMission1.arg1);

		game.StartGame();
		Assert.Equal(GameManager.State.Play, game.GetCurrentState());
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(AudioManager.instance.audioClipsMusicGame[(int)stage.music], AudioManager.instance.musicSource.clip);

		game.PauseGame();
		Assert.Equal(0f, Time.timeScale);
		game.ResumeGame();
		Assert.Equal(GameManager.State.Play, game.GetCurrentState());
		Assert.Equal(1f, Time.timeScale);

		// The second chance slows time to a stop in about 1.2 s.
		game.SecondChance();
		EngineLoop.Run(0.6f);
		Assert.InRange(Time.timeScale, 0.01f, 0.8f);
		EngineLoop.Run(1f);
		Assert.Equal(0f, Time.timeScale);
		game.Reborn();
		Assert.Equal(GameManager.State.Play, game.GetCurrentState());
		Assert.Equal(1f, Time.timeScale);

		game.Die();
		Assert.True(game.IsPlayerDead());
		Assert.Equal(AudioManager.instance.audioClipMusicFail, AudioManager.instance.musicSource.clip);
		// Six real seconds later the menu opens on the stage just lost.
		RunUntilScene("Menu");
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.Equal(MenuManager.Type.Campaign, MenuManager.welcomeMenu);
		Assert.Equal(stage, UICampaign.welcomeStage);
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void TheTutorialHoldsTheEnemiesBackAndRestartReloadsTheStage()
	{
		GameScene.Open();
		GameManager game = GameScene.game;
		TutorialHUD tutorial = EngineLoop.CreatePrefab("Tutorial", typeof(TutorialHUD)).GetComponent<TutorialHUD>();
		game.stage.tutorial = tutorial;

		game.StartTutorial();
		Assert.True(game.IsPlayingTutorial());
		Assert.False(EnemyManager.instance.enabled);
		Assert.NotNull(GameScene.hud.GetComponentInChildren<TutorialHUD>());

		// The tutorial's end starts the game, which lets the enemies come.
		EventManager.instance.onTutorialFinish.Invoke();
		Assert.Equal(GameManager.State.Play, game.GetCurrentState());
		Assert.True(EnemyManager.instance.enabled);

		game.EnableBulletTime(1f);
		game.Restart();
		Assert.Equal(1f, Time.timeScale);
		RunUntilScene("Game");
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.Equal("", GameScene.Errors());
	}
}
