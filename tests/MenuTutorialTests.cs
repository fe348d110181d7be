using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Menu tutorials (job 18): UITutorial with UITutorialCampaignRegion and UITutorialCampaignStage,
/// UITutorialScrapsScroll and UITutorialWarehouseAskNotifications; MenuManager starts a first step;
/// opening the black market ends its tutorial.
/// </summary>
public class MenuTutorialTests : System.IDisposable
{
	public void Dispose()
	{
		SaveGameManager.isTutorialActive = false;
	}

	/// <summary>
	/// A tutorial step as the scene holds it: the step off until its helper has found the target.
	/// </summary>
	static UITutorial Step<THelper>(string name) where THelper : Component
	{
		UITutorial tutorial = MenuScene.Build<UITutorial>(name, false);
		tutorial.enabled = false;
		tutorial.hideOnButtonClick = true;
		tutorial.gameObject.AddComponent<THelper>();
		return tutorial;
	}

	[Fact]
	public void TheCampaignMenuStartsItsTutorialUntilTheSecondStageIsWonAndEachStepEndsAsThePlayerActs()
	{
		PlayerStats stats = MenuScene.Services();
		UICampaign campaign = MenuScene.Build<UICampaign>("Campaign", false);
		campaign.regionsScroll.stagePanel = campaign.stageInfo;
		UITutorial stepRegion = Step<UITutorialCampaignRegion>("StepRegion");
		UITutorialCampaignRegion regionHelper = stepRegion.GetComponent<UITutorialCampaignRegion>();
		regionHelper.tutorial = stepRegion;
		regionHelper.regionsScroll = campaign.regionsScroll;
		UITutorial stepStage = Step<UITutorialCampaignStage>("StepStage");
		UITutorialCampaignStage stageHelper = stepStage.GetComponent<UITutorialCampaignStage>();
		stageHelper.tutorial = stepStage;
		stageHelper.regionsScroll = campaign.regionsScroll;
		stepRegion.nextTutorialStep = stepStage.transform;
		MenuManager manager = MenuScene.MenuCanvas((MenuManager.Type.Campaign, campaign));
		manager.tutorialCampaign = stepRegion.gameObject;

		// The first stage was the in-stage tutorial; once it is won, showing the menu starts the
		// tutorial that leads to the second.
		stats.GetStageCampaignProgress(1, 1).mission1Completed = true;
		manager.Push(MenuManager.Type.Campaign);
		Assert.True(stepRegion.gameObject.activeSelf);
		MenuScene.Frames(0.5f);
		UIRegionExpandable region = campaign.regionsScroll.GetRegionExpandable(1);
		Button regionButton = region.GetRegionButton().button;
		MenuScene.OnClick(regionButton, region.GetRegionButton().OnClick);

		// First step: the region button is pointed at; tapping it ends the step.
		Assert.True(stepRegion.enabled);
		Assert.Same(regionButton, stepRegion.buttonHideSender);
		Assert.True(SaveGameManager.isTutorialActive);
		MenuScene.Press(regionButton);
		Assert.False(stepRegion.gameObject.activeSelf);
		Assert.True(stepStage.gameObject.activeSelf);

		// Second step: with the region open, only the second stage can be tapped.
		MenuScene.Frames(0.5f);
		UIStageButton stage1 = region.GetStageButton(1);
		UIStageButton stage2 = region.GetStageButton(2);
		MenuScene.OnClick(stage2.button, stage2.OnClick);
		Assert.True(stepStage.enabled);
		Assert.False(regionButton.interactable);
		Assert.False(stage1.button.interactable);
		Assert.Same(stage2.button, stepStage.buttonHideSender);

		MenuScene.Press(stage2.button);
		Assert.False(stepStage.gameObject.activeSelf);
		Assert.True(regionButton.interactable);
		Assert.True(stage1.button.interactable);
		Assert.False(SaveGameManager.isTutorialActive);
		Assert.True(campaign.stageInfo.gameObject.activeSelf);

		// With the second stage won too, the menu starts it no more.
		stats.GetStageCampaignProgress(1, 2).mission1Completed = true;
		manager.Pop();
		manager.Push(MenuManager.Type.Campaign);
		Assert.False(stepRegion.gameObject.activeSelf);
	}

	[Fact]
	public void TheBlackMarketStepShowsOnTheWarehouseUntilTheBlackMarketIsOpened()
	{
		PlayerStats stats = MenuScene.Services();
		stats.level = UIBlackMarket.unlockLevel;
		stats.showBlackMarketTutorial = true;
		stats.Save();
		GameObject step = new GameObject("StepBlackMarket");
		step.SetActive(false);
		MenuManager manager = MenuScene.MenuCanvas(
			(MenuManager.Type.Warehouse, MenuScene.Build<UIMenu>("Warehouse", false)),
			(MenuManager.Type.BlackMarket, MenuScene.Build<UIBlackMarket>("BlackMarket", false)));
		manager.tutorialBlackMarket = step;

		manager.Push(MenuManager.Type.Warehouse);
		Assert.True(step.activeSelf);

		// Opening the black market ends the tutorial, in the saved profile too.
		step.SetActive(false);
		manager.Push(MenuManager.Type.BlackMarket);
		stats.Load();
		Assert.False(stats.showBlackMarketTutorial);
		manager.Pop();
		Assert.False(step.activeSelf);
	}

	/// <summary>
	/// The scraps step, off, and its finder on its own object, started over the armory's list.
	/// </summary>
	static UITutorialScrapsScroll ScrapsStep(UIItemsScroll items)
	{
		UITutorial step = MenuScene.Build<UITutorial>("StepScraps", false);
		step.enabled = false;
		step.gameObject.SetActive(true);
		UITutorialScrapsScroll finder = MenuScene.Build<UITutorialScrapsScroll>("StepScrapsFinder", false);
		finder.tutorial = step;
		finder.scroll = items;
		finder.gameObject.SetActive(true);
		MenuScene.Frames(0.2f);
		return finder;
	}

	[Fact]
	public void TheScrapsStepPointsAtTheWeaponThatNeedsBlueprints()
	{
		MenuScene.Services();
		PlayerItemData pistol = InventoryData.instance.defaultWeapon;
		PlayerItemData shotgun = InventoryData.instance.GetItemByIdent("WeaponShotgun");
		UIItemsScroll items = MenuScene.Build<UIItemsScroll>("Items", false);
		new GameObject("Entry").transform.SetParent(items.scroll.content, false);

		// Short of blueprints, the equipped pistol is the target: the step starts at once.
		UITutorialScrapsScroll finder = ScrapsStep(items);
		Assert.True(finder.tutorial.enabled);
		Assert.False(finder.gameObject.activeSelf);

		// With the pistol's blueprints in, the step waits for the locked shotgun to be picked.
		pistol.GetProgress().AddBlueprints(5);
		finder = ScrapsStep(items);
		Assert.False(finder.tutorial.enabled);
		EventManager.instance.onItemScrollSelected.Invoke(pistol);
		Assert.False(finder.tutorial.enabled);
		EventManager.instance.onItemScrollSelected.Invoke(shotgun);
		Assert.True(finder.tutorial.enabled);
		Assert.False(finder.gameObject.activeSelf);
	}

	[Fact]
	public void TheNotificationsQuestionComesOnceTheWarehouseShowsAfterASecond()
	{
		MenuScene.Services();
		UITutorialWarehouseAskNotifications ask = MenuScene.Build<UITutorialWarehouseAskNotifications>("AskNotifications", false);
		ask.formAskNotifications.gameObject.SetActive(false);
		ask.gameObject.SetActive(true);

		MenuScene.Frames(0.8f);
		Assert.False(ask.formAskNotifications.gameObject.activeSelf);
		MenuScene.Frames(0.4f);
		Assert.True(ask.formAskNotifications.gameObject.activeSelf);

		// Once only.
		ask.formAskNotifications.gameObject.SetActive(false);
		MenuScene.Frames(2f);
		Assert.False(ask.formAskNotifications.gameObject.activeSelf);
	}
}
