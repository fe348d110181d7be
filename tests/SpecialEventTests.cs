/*
 * Builds the events menu twice, first at the starting level, where the first event tile is locked,
 * and then at level 2, where it opens the info panel. Pressing the hard play button with the
 * default weapon opens the restrictions pop-up, and equipping the offered shotgun from it lets
 * play go ahead at the hard stage's energy cost and load the Game scene. EventsMenu wires the play
 * buttons and EventTile the first tile, because MenuScene.OnClick connects each handler before a
 * press.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Special events (job 6): UIEvents with UISpecialEventsScroll, UISpecialEventButton,
/// UISpecialEventInfoPanel, UIButtonPlay and UIRestrictionsPopUp.
/// </summary>
public class SpecialEventTests
{
	static UIEvents EventsMenu()
	{
		UIEvents events = MenuScene.Build<UIEvents>("Events", false);
		UISpecialEventInfoPanel info = events.specialEventInfo;
		foreach (UIButtonPlay buttonPlay in new[] { info.buttonPlayEasy, info.buttonPlayNormal, info.buttonPlayHard })
		{
			// Each difficulty checks the restrictions and opens the pop-up instead of starting
			// play straight away.
			buttonPlay.showRestrictionsPanel = true;
			MenuScene.OnClick(buttonPlay.button.GetComponent<Button>(), buttonPlay.OnClick);
		}
		events.gameObject.SetActive(true);
		// 0.2 s of frames lets the menu fill its scroll with event tiles before a test reads them.
		MenuScene.Frames(0.2f);
		return events;
	}

	static UISpecialEventButton EventTile(UIEvents events)
	{
		UISpecialEventButton tile = events.scroll.scroll.content.GetChild(0).GetComponent<UISpecialEventButton>();
		MenuScene.OnClick(tile.button, tile.OnClick);
		return tile;
	}

	static void PressPlay(UIButtonPlay buttonPlay)
	{
		MenuScene.Press(buttonPlay.button.GetComponent<Button>());
	}

	[Fact]
	public void AnEventUnlocksByLevelAndItsRestrictionsAreCheckedBeforePlay()
	{
		PlayerStats stats = MenuScene.Services();
		UIEvents lockedMenu = EventsMenu();
		UISpecialEventButton lockedTile = EventTile(lockedMenu);
		Assert.False(lockedTile.button.interactable);
		Assert.True(lockedTile.lockedRoot.gameObject.activeSelf);
		// The locked menu is destroyed, and a new one is built after the level change, because the
		// tile's lock is read when the menu is built.
		Object.Destroy(lockedMenu.gameObject);

		stats.level = 2;
		UIEvents events = EventsMenu();
		UISpecialEventButton tile = EventTile(events);
		Assert.True(tile.button.interactable);
		MenuScene.Press(tile.button);

		UISpecialEventInfoPanel info = events.specialEventInfo;
		Assert.True(info.gameObject.activeSelf);
		Assert.Same(tile.data, info.specialEventData);
		// The one restriction row shows its cross while the equipped pistol does not meet it.
		Assert.Equal(1, info.restrictionsContainer.childCount);
		UIRestrictionRow row = info.restrictionsContainer.GetChild(0).GetComponent<UIRestrictionRow>();
		Assert.True(row.crossIcon.gameObject.activeSelf);

		// The default pistol does not meet the shotgun restriction: play is refused for free.
		int energy = stats.currencyEnergy;
		PlayerItemData shotgun = tile.data.restrictions[0].weapon;
		// The shotgun is unlocked so that the pop-up has a weapon to offer.
		shotgun.GetProgress().locked = false;
		PressPlay(info.buttonPlayHard);
		UIRestrictionsPopUp popUp = info.restrictionsPopUp;
		Assert.True(popUp.gameObject.activeSelf);
		Assert.Equal(tile.data.restrictions, popUp.restrictions);
		Assert.Equal(energy, stats.currencyEnergy);

		// The pop-up offers the unlocked shotgun; equipping it lets the play through at the hard
		// stage's price.
		MenuScene.OnClick(popUp.buttonEquip, popUp.OnEquipButtonClick);
		MenuScene.Press(popUp.buttonEquip);
		Assert.False(popUp.gameObject.activeSelf);
		Assert.Same(shotgun, stats.equippedWeapon.item);
		row = info.restrictionsContainer.GetChild(0).GetComponent<UIRestrictionRow>();
		Assert.False(row.crossIcon.gameObject.activeSelf);

		PressPlay(info.buttonPlayHard);
		// The hard stage's energy cost is taken only on the press that passes the restrictions,
		// and the loop then waits up to 300 frames, ten seconds, for the Game scene.
		Assert.Equal(energy - tile.data.stageHard.specialEvent.energyCost, stats.currencyEnergy);
		for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "Game"; i++)
		{
			EngineLoop.Step(1f / 30f);
		}
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.Same(tile.data.stageHard, GameManager.loadingStage);
	}
}
