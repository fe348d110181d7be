using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Messages and notifications (job 26): the header's UIMessagesScroll with UIMessage entries, and
/// UIAllowNotifications.
/// </summary>
public class MessagesTests
{
	[Fact]
	public void MessagesAreListedAndLeadToTheirMenus()
	{
		PlayerStats stats = MenuScene.Services();
		stats.level = 2;
		InventoryData.instance.defaultWeapon.GetProgress().AddBlueprints(5);
		UIMenu armory = MenuScene.Build<UIMenu>("Armory", false);
		MenuManager manager = MenuScene.MenuCanvas((MenuManager.Type.ArmoryWeapon, armory));

		// Shown once the pending rewards are done: the upgradable pistol and the free crate.
		UIMessagesScroll messages = UIHeader.instance.messagesScroll;
		Assert.Equal(2, messages.scroll.content.childCount);
		UIMessage upgrade = messages.scroll.content.GetChild(0).GetComponent<UIMessage>();
		UIMessage crate = messages.scroll.content.GetChild(1).GetComponent<UIMessage>();
		Assert.Equal("Pistol - Upgrade", upgrade.textMessage.text);
		Assert.Equal(MenuManager.Type.ArmoryWeapon, upgrade.menuRedirection);
		Assert.Equal("Classic crate - Free", crate.textMessage.text);
		Assert.Equal(MenuManager.Type.WarehouseCrateShowroomClassic, crate.menuRedirection);

		// Each message stays messageDuration seconds; after the last the scroll starts over.
		MenuScene.Frames(2 * messages.messageDuration + 0.5f);
		Assert.Same(crate.transform, messages.scroll.content.GetChild(0));

		upgrade.OnButtonClicked();
		Assert.Equal(MenuManager.Type.ArmoryWeapon, manager.GetCurrentMenu());
		Assert.True(armory.gameObject.activeSelf);

		// Once upgraded the pistol's message goes.
		InventoryData.instance.defaultWeapon.GetProgress().RemoveBlueprints(5);
		UIHeader.instance.UpdateMessages();
		MenuScene.Frames(0.1f);
		Assert.Equal(1, messages.scroll.content.childCount);
	}

	[Fact]
	public void RegisteringForNotificationsIsKept()
	{
		MenuScene.Services();
		MenuScene.MenuCanvas();
		UIAllowNotifications allow = MenuScene.Build<UIAllowNotifications>("AllowNotifications", false);
		allow.PushForm();

		allow.OnAllowNotificationsButtonClicked();

		Assert.True(NotificationManager.IsRegisteredForNotifications());
		Assert.False(allow.gameObject.activeSelf);
		UIPlayerPrefToggleLocalNotification toggle = MenuScene.Build<UIPlayerPrefToggleLocalNotification>("Toggle", false);
		toggle.pref = PlayerPrefsHelper.PrefType.LocalNotification;
		toggle.gameObject.SetActive(true);
		Assert.True(toggle.GetComponent<Toggle>().isOn);

		// Turned off, it keeps its own preference and leaves the others.
		toggle.GetComponent<Toggle>().isOn = false;
		Assert.False(PlayerPrefsHelper.GetBool(PlayerPrefsHelper.PrefType.LocalNotification));
		Assert.True(PlayerPrefsHelper.GetBool(PlayerPrefsHelper.PrefType.Music));
	}

	[Fact]
	public void TurningNotificationsOnUnregisteredIsKeptOnceRegistrationSucceeds()
	{
		MenuScene.Services();
		PlayerPrefsHelper.SetBool(PlayerPrefsHelper.PrefType.LocalNotification, false);
		UIPlayerPrefToggleLocalNotification toggle = MenuScene.Build<UIPlayerPrefToggleLocalNotification>("Toggle", false);
		toggle.pref = PlayerPrefsHelper.PrefType.LocalNotification;
		toggle.gameObject.SetActive(true);

		// Switched on, it asks for registration; the device grants it a little later.
		toggle.GetComponent<Toggle>().isOn = true;
		Assert.False(PlayerPrefsHelper.GetBool(PlayerPrefsHelper.PrefType.LocalNotification));
		NotificationManager.RegisterForNotifications();
		MenuScene.Frames(0.1f);
		Assert.True(toggle.GetComponent<Toggle>().isOn);
		Assert.True(PlayerPrefsHelper.GetBool(PlayerPrefsHelper.PrefType.LocalNotification));
	}
}
