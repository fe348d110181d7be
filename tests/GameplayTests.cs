using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Playing a stage (job 7): GameManager's states in their order, with the time scale and music
/// each sets, and the scenes that Restart, GoHome and the end of a lost stage load.
/// </summary>
public class GameplayTests : System.IDisposable
{
	public void Dispose()
	{
		GameScene.Leave();
	}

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

		// Leaving the app pauses the stage in play.
		game.pauseHUD = GameScene.Child<Transform>(GameScene.hud.transform, "PauseHUD");
		game.pauseHUD.gameObject.SetActive(false);
		EngineLoop.SetApplicationPaused(true);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(game.pauseHUD.gameObject.activeSelf);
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
		// The body lands (MamboStateOnFootDie says so) and time slows to a stop.
		game.dieAnimationPlayed = true;
		EngineLoop.Run(1.5f);
		Assert.Equal(0f, Time.timeScale);
		// Six real seconds later the menu opens on the stage just lost.
		RunUntilScene("Menu");
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.Equal(1f, Time.timeScale);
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
		Assert.NotNull(GameScene.hud.GetComponentInChildren<TutorialHUD>(false));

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

	/// <summary>
	/// Combos, streaks and bullet time (job 9), and the combo's pop-up.
	/// </summary>
	[Fact]
	public void KillsMakeStreaksAndCombosAndBulletTimeSlowsTimeForItsLength()
	{
		GameScene.Open();
		GameManager game = GameScene.game;
		GameScene.Play();
		EnemyKill kill = new EnemyKill(Enemy.Type.SoldierPistol, VehicleData.Type.OnFoot, false);
		GameObject comboObject = new GameObject("Combo");
		comboObject.AddComponent<RectTransform>();
		comboObject.SetActive(false);
		ComboHUD comboHUD = comboObject.AddComponent<ComboHUD>();
		comboHUD.comboText = GameScene.Child<UnityEngine.UI.Text>(comboObject.transform, "Combo");
		comboHUD.damageText = GameScene.Child<UnityEngine.UI.Text>(comboObject.transform, "Damage");
		comboHUD.fadeAnimation = GameScene.Child<CanvasAnimation>(comboObject.transform, "Fade");
		comboObject.SetActive(true);

		// Two kills in one frame are a streak of two.
		game.AddDamage(30);
		game.AddKill(kill);
		game.AddDamage(20);
		game.AddKill(kill);
		Assert.Equal(2, game.killsInARow);
		EngineLoop.Run(1f);
		game.AddKill(kill);
		Assert.Equal(1, game.killsInARow);
		Assert.Equal(2, game.maxKillsInARow);
		// Within two seconds of each other the three kills are one combo; the damage counts up to
		// the last kill.
		Assert.Equal(3, game.combo);
		Assert.Equal(3, game.maxCombo);
		Assert.Equal(50, game.comboDamage);
		Assert.Equal(50, game.totalDamage);
		// The combo pops up with its count and damage.
		EngineLoop.Step(1f / 30f);
		Assert.StartsWith("3<", comboHUD.comboText.text);
		Assert.StartsWith("50 ", comboHUD.damageText.text);
		EngineLoop.Run(2.1f);
		Assert.Equal(0, game.combo);
		Assert.Equal(3, game.maxCombo);

		game.EnableBulletTime(1f);
		Assert.True(game.IsBulletTimeEnabled());
		Assert.Equal(0.1f, Time.timeScale);
		// A shorter request does not shorten it.
		game.EnableBulletTime(0.2f);
		EngineLoop.Run(0.5f);
		Assert.Equal(0.1f, Time.timeScale);
		// Paused, it runs at full speed until it resumes.
		game.PauseBulletTime();
		Assert.Equal(1f, Time.timeScale);
		game.ResumeBulletTime();
		Assert.Equal(0.1f, Time.timeScale);
		// Counted in real time: it ends after one second although only a tenth has passed in game.
		EngineLoop.Run(0.6f);
		Assert.False(game.IsBulletTimeEnabled());
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("", GameScene.Errors());
	}
}
