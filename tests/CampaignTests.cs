/*
 * Builds the campaign menu, unfolds a region, presses stage buttons and play, and checks stars,
 * locks, the stage info panel, energy and loading of the Game scene. CampaignMenu sets the stage
 * panel and the star sprites before activating the menu, so the buttons it builds show those
 * sprites, which the tests compare by reference. A press only reaches a handler once
 * MenuScene.OnClick has linked it. The tests wait for the scene change by stepping the loop at
 * 1/30 s, at most 300 times (10 s).
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Campaign map and stage start (job 5): UICampaign with its regions scroll, UIStageButton,
/// UIStageInfoPanel and UIButtonPlay.
/// </summary>
public class CampaignTests
{
	/// <summary>
	/// Two separate sprites let Assert.Same tell a lit star from an unlit one.
	/// </summary>
	static readonly Sprite starOn = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
	static readonly Sprite starOff = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);

	/// <summary>
	/// The campaign menu as the Menu scene holds it, shown, with its regions built.
	/// </summary>
	static UICampaign CampaignMenu()
	{
		UICampaign campaign = MenuScene.Build<UICampaign>("Campaign", false);
		// A stage press opens this panel, which is the menu's own stageInfo that the tests read.
		campaign.regionsScroll.stagePanel = campaign.stageInfo;
		// These sprites are set on the prefab before the menu is activated, so every stage button
		// built from it carries them.
		UIStageButton stageButtonPrefab = campaign.regionsScroll.regionExpandablePrefab.stageButtonPrefab;
		stageButtonPrefab.starOnSprite = starOn;
		stageButtonPrefab.starOffSprite = starOff;
		campaign.gameObject.SetActive(true);
		MenuScene.Frames(0.5f);
		return campaign;
	}

	/// <summary>
	/// Regions start folded; a tap on the region's button unfolds its stages.
	/// </summary>
	static void OpenRegion(UICampaign campaign, int region)
	{
		UIRegionButton regionButton = campaign.regionsScroll.GetRegionExpandable(region).GetRegionButton();
		MenuScene.OnClick(regionButton.button, regionButton.OnClick);
		MenuScene.Press(regionButton.button);
		MenuScene.Frames(0.3f);
	}

	static UIStageButton StageButton(UICampaign campaign, int region, int stage)
	{
		UIStageButton button = campaign.regionsScroll.GetRegionExpandable(region).GetStageButton(stage);
		MenuScene.OnClick(button.button, button.OnClick);
		return button;
	}

	static void PressPlay(UIStageInfoPanel stageInfo)
	{
		Button play = stageInfo.buttonPlay.button.GetComponent<Button>();
		MenuScene.OnClick(play, stageInfo.buttonPlay.OnClick);
		MenuScene.Press(play);
	}

	[Fact]
	public void StarsAndLocksFollowProgressAndPlayStartsTheStage()
	{
		PlayerStats stats = MenuScene.Services();
		// Two missions done on stage 1-1 give two lit stars out of three, and 2 of region 1's 9
		// stars.
		PlayerStats.StageCampaignProgress first = stats.GetStageCampaignProgress(1, 1);
		first.mission1Completed = true;
		first.mission2Completed = true;
		int energy = stats.currencyEnergy;

		UICampaign campaign = CampaignMenu();
		OpenRegion(campaign, 1);

		UIStageButton stage1 = StageButton(campaign, 1, 1);
		UIStageButton stage2 = StageButton(campaign, 1, 2);
		UIStageButton stage3 = StageButton(campaign, 1, 3);
		Assert.Same(starOn, stage1.star1.sprite);
		Assert.Same(starOn, stage1.star2.sprite);
		Assert.Same(starOff, stage1.star3.sprite);
		// Stage 2 is open once stage 1 has progress. Stage 3 stays locked because stage 2 has
		// none.
		Assert.True(stage2.button.interactable);
		Assert.False(stage2.lockedRoot.gameObject.activeSelf);
		Assert.False(stage3.button.interactable);
		Assert.True(stage3.lockedRoot.gameObject.activeSelf);
		Assert.Equal("3", stage3.textStageNumber.text);
		Assert.Equal("2/9", campaign.regionsScroll.GetRegionExpandable(1).GetRegionButton().regionStarsText.textNumStars.text);
		Assert.False(campaign.regionsScroll.GetRegionExpandable(2).GetRegionButton().button.interactable);

		MenuScene.Press(stage2.button);
		UIStageInfoPanel stageInfo = campaign.stageInfo;
		Assert.True(stageInfo.gameObject.activeSelf);
		Assert.Same(stage2.stage, stageInfo.stage);
		Assert.Equal("Stage 2", stageInfo.textStage.text);
		Assert.Same(stage2.stage.campaign.mission1, stageInfo.missionRow1.mission);
		Assert.Same(stage2.stage, stageInfo.buttonPlay.stage);

		PressPlay(stageInfo);
		// Play costs exactly one energy, taken before the scene loads.
		Assert.Equal(energy - 1, stats.currencyEnergy);
		for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "Game"; i++)
		{
			EngineLoop.Step(1f / 30f);
		}
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.Same(stage2.stage, GameManager.loadingStage);
	}

	[Fact]
	public void PlayWithoutEnergyOpensTheEnergyPanelAndSpendsNothing()
	{
		PlayerStats stats = MenuScene.Services();
		// Adding the negative of the current energy brings it to exactly 0, whatever it was.
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Energy, -stats.currencyEnergy);
		UICampaign campaign = CampaignMenu();
		OpenRegion(campaign, 1);

		MenuScene.Press(StageButton(campaign, 1, 1).button);
		PressPlay(campaign.stageInfo);
		// Two seconds give a scene load time to start; the assertion checks that none did.
		MenuScene.Frames(2f);

		Assert.True(campaign.stageInfo.buttonPlay.energyPanel.gameObject.activeSelf);
		Assert.Equal(0, stats.currencyEnergy);
		Assert.NotEqual("Game", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void AWeakWeaponIsWarnedOfBeforePlayAndTheWarningCanPlayOn()
	{
		PlayerStats stats = MenuScene.Services();
		stats.GetStageCampaignProgress(1, 1).mission1Completed = true;
		stats.GetStageCampaignProgress(1, 2).mission1Completed = true;
		int energy = stats.currencyEnergy;
		UICampaign campaign = CampaignMenu();
		OpenRegion(campaign, 1);
		UIStageInfoPanel stageInfo = campaign.stageInfo;
		// The DPS check before play only runs with this flag set.
		stageInfo.buttonPlay.showDpsPanel = true;

		// Stage 3 asks 25 DPS; the pistol's 20 makes it hard: play is held back for free.
		UIStageButton stage3 = StageButton(campaign, 1, 3);
		MenuScene.Press(stage3.button);
		PressPlay(stageInfo);
		UIDpsPopup popup = stageInfo.dpsPopup;
		Assert.True(popup.gameObject.activeSelf);
		// The warning holds play back, and no energy is spent while it is showing.
		Assert.Equal(energy, stats.currencyEnergy);
		Assert.Equal("Hard", popup.dpsDifficultyText.text);
		Assert.Equal("20", popup.dps.valueText.text);

		// The warning's own play button plays on at the energy price.
		Button play = popup.buttonPlay.button.GetComponent<Button>();
		MenuScene.OnClick(play, popup.buttonPlay.OnClick);
		MenuScene.Press(play);
		// Playing from the warning charges the same one energy as the normal play button.
		Assert.Equal(energy - 1, stats.currencyEnergy);
		for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "Game"; i++)
		{
			EngineLoop.Step(1f / 30f);
		}
		Assert.Same(stage3.stage, GameManager.loadingStage);
	}
}
