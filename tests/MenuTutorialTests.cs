using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Menu tutorials (job 18): the campaign steps, UITutorial with UITutorialCampaignRegion and
/// UITutorialCampaignStage.
/// </summary>
public class MenuTutorialTests
{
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
	public void EachCampaignStepShowsAndEndsAsThePlayerActs()
	{
		// The first stage was the in-stage tutorial; the menu tutorial leads to the second.
		MenuScene.Services().GetStageCampaignProgress(1, 1).mission1Completed = true;
		UICampaign campaign = MenuScene.Build<UICampaign>("Campaign", false);
		campaign.regionsScroll.stagePanel = campaign.stageInfo;
		campaign.gameObject.SetActive(true);
		MenuScene.Frames(0.5f);
		UIRegionExpandable region = campaign.regionsScroll.GetRegionExpandable(1);
		Button regionButton = region.GetRegionButton().button;
		MenuScene.OnClick(regionButton, region.GetRegionButton().OnClick);

		UITutorial stepRegion = Step<UITutorialCampaignRegion>("StepRegion");
		UITutorialCampaignRegion regionHelper = stepRegion.GetComponent<UITutorialCampaignRegion>();
		regionHelper.tutorial = stepRegion;
		regionHelper.regionsScroll = campaign.regionsScroll;
		UITutorial stepStage = Step<UITutorialCampaignStage>("StepStage");
		UITutorialCampaignStage stageHelper = stepStage.GetComponent<UITutorialCampaignStage>();
		stageHelper.tutorial = stepStage;
		stageHelper.regionsScroll = campaign.regionsScroll;
		stepRegion.nextTutorialStep = stepStage.transform;

		// First step: the region button is pointed at; tapping it ends the step.
		stepRegion.gameObject.SetActive(true);
		MenuScene.Frames(0.2f);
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
	}
}
