using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Menu navigation (job 33): MenuManager pushing and popping UIMenu screens and UIForm forms, with
/// the header following.
/// </summary>
public class MenuNavigationTests
{
	/// <summary>A menu screen that remembers how it was last shown.</summary>
	class RecordingMenu : UIMenu
	{
		public MenuManager.Type shownType;
		public bool shownFromPop;

		public override void Show(MenuManager.Type type, bool comesFromPopMenu)
		{
			shownType = type;
			shownFromPop = comesFromPopMenu;
			base.Show(type, comesFromPopMenu);
		}
	}

	RecordingMenu home, campaign, armory;
	MenuManager manager;

	/// <summary>
	/// The Menu scene's navigation: Home, Campaign, and an armory screen shared by two menu types.
	/// </summary>
	void MenuScene()
	{
		EngineLoop.Reset();
		home = new GameObject("Home").AddComponent<RecordingMenu>();
		campaign = new GameObject("Campaign").AddComponent<RecordingMenu>();
		armory = new GameObject("Armory").AddComponent<RecordingMenu>();
		manager = new GameObject("MenuManager").AddComponent<MenuManager>();
		Add(MenuManager.Type.Home, home);
		Add(MenuManager.Type.Campaign, campaign);
		Add(MenuManager.Type.Armory, armory);
		Add(MenuManager.Type.ArmoryWeapon, armory);
	}

	void Add(MenuManager.Type type, UIMenu menu)
	{
		manager.menus.Add(new MenuManager.MenuEntry { type = type, menu = menu });
	}

	static T Inactive<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void MenusAndFormsPushAndPopAndTheHeaderFollows()
	{
		MenuScene();
		UIForm form = Inactive<UIForm>("Form");
		UIHeader header = new GameObject("Header").AddComponent<UIHeader>();
		header.backButton = new GameObject("Back").AddComponent<Button>();
		header.homeButton = new GameObject("HomeButton").AddComponent<Button>();
		EngineLoop.Step(1f / 30f);

		Assert.Equal(MenuManager.Type.Home, manager.GetCurrentMenu());
		Assert.True(home.gameObject.activeSelf);
		Assert.False(campaign.gameObject.activeSelf || armory.gameObject.activeSelf);
		Assert.False(header.backButton.gameObject.activeSelf);

		manager.Push(MenuManager.Type.Campaign);
		EngineLoop.Step(1f / 30f);
		Assert.Equal(MenuManager.Type.Campaign, manager.GetCurrentMenu());
		Assert.True(campaign.gameObject.activeSelf);
		Assert.False(home.gameObject.activeSelf);
		Assert.True(header.backButton.gameObject.activeSelf);

		// A form belongs to the menu it opened over: the next menu closes it.
		form.PushForm();
		Assert.True(form.gameObject.activeSelf);
		manager.Push(MenuManager.Type.ArmoryWeapon);
		Assert.False(form.gameObject.activeSelf);
		Assert.True(armory.gameObject.activeSelf);
		Assert.Equal(MenuManager.Type.ArmoryWeapon, armory.shownType);
		Assert.False(campaign.gameObject.activeSelf);

		manager.Pop();
		Assert.True(campaign.gameObject.activeSelf && campaign.shownFromPop);
		Assert.False(armory.gameObject.activeSelf);
		manager.Pop();
		manager.Pop();
		Assert.Equal(MenuManager.Type.Home, manager.GetCurrentMenu());
		Assert.True(home.gameObject.activeSelf);

		// A redirect replaces the whole stack but keeps Home under it.
		manager.Push(MenuManager.Type.Campaign);
		manager.ReplaceAll(MenuManager.Type.Armory);
		Assert.True(armory.gameObject.activeSelf);
		Assert.False(campaign.gameObject.activeSelf || home.gameObject.activeSelf);
		manager.Pop();
		Assert.Equal(MenuManager.Type.Home, manager.GetCurrentMenu());
		EngineLoop.Step(1f / 30f);
		Assert.False(header.backButton.gameObject.activeSelf);
	}

	[Fact]
	public void TheMenuSceneOpensOnTheWelcomeMenuOnce()
	{
		MenuManager.welcomeMenu = MenuManager.Type.Campaign;
		MenuScene();
		EngineLoop.Step(1f / 30f);

		Assert.Equal(MenuManager.Type.Campaign, manager.GetCurrentMenu());
		Assert.True(campaign.gameObject.activeSelf);
		Assert.Equal(MenuManager.Type.Home, MenuManager.welcomeMenu);
		manager.Pop();
		Assert.True(home.gameObject.activeSelf);
	}

	[Fact]
	public void AFullScreenTransitionCrossesTheScreenSlowlyAndThenGoes()
	{
		EngineLoop.Reset();
		GameObject camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		UIFullScreenTransition transition = new GameObject("Transition").AddComponent<UIFullScreenTransition>();

		// From the left edge: in by a quarter of a second, then across the middle quarter of the
		// 1920 px screen in four seconds, then out to the right edge.
		EngineLoop.Run(2.25f);
		Assert.InRange(transition.transform.position.x, 950f, 970f);
		EngineLoop.Run(2.5f);
		Assert.True(transition == null);
	}

	[Fact]
	public void AfterAWonStageTheMenuAsksForAReview()
	{
		MenuScene();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "services-tests", Guid.NewGuid().ToString("N"));
		new GameObject("SaveGameManager").AddComponent<SaveGameManager>();
		PlayerStats.instance.ClearData();
		PlayerStats.instance.Load();
		manager.reviewGamePanel = Inactive<UIReviewGamePanel>("Review");
		MenuManager.justStageVictory = true;

		EngineLoop.Step(1f / 30f);

		Assert.True(manager.reviewGamePanel.gameObject.activeSelf);
		Assert.Equal(1, PlayerStats.instance.numReviewsShown);
		Assert.False(MenuManager.justStageVictory);
	}
}
