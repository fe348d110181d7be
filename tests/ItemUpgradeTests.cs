/*
 * Tests of upgrading and unlocking items: each starts a fresh profile in a new temporary save
 * folder, builds the panels with their references wired, drives them by presses, calls and frames,
 * and checks the panel texts and the item's progress. Where a test changes saved data, it reloads
 * the profile to show that the change was written. Bar finds a stat bar by type among the stats
 * panel's active children.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Item upgrade and unlock (job 20): UIItemUpgradePanel with its header, stat bars, blueprint
/// card and upgrade button, opened from the armory's UIUpgradeItemButton, and the unlock panel of
/// the pending rewards.
/// </summary>
public class ItemUpgradeTests
{
	/// <summary>
	/// Returns the first active bar of that type, or null if there is none; inactive bars are
	/// skipped because GetComponentsInChildren is called without true.
	/// </summary>
	static UIStatBar Bar(UIItemStats stats, StatData.Type type)
	{
		foreach (UIStatBar bar in stats.GetComponentsInChildren<UIStatBar>())
		{
			if (bar.statType == type) return bar;
		}
		return null;
	}

	[Fact]
	public void BlueprintsAndMoneyLevelAnItemUp()
	{
		PlayerStats stats = MenuScene.Services();
		WeaponData pistol = InventoryData.instance.defaultWeapon as WeaponData;
		PlayerStats.PlayerItemProgress progress = pistol.GetProgress();
		// 1000 money and 5 blueprints are enough for the level 2 upgrade priced at 200 below.
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Money, 1000);
		progress.AddBlueprints(5);

		UIItemUpgradePanel panel = MenuScene.Build<UIItemUpgradePanel>("UpgradePanel", false);
		panel.buttonUpgrade.type = UIFormButton.ButtonType.TextAndPriceVertical;
		// The persistent listener makes paying through the button call OnUpgradeBought, as an
		// inspector link would.
		UnityEventTools.AddPersistentListener(panel.buttonUpgrade.spendCallback, panel.OnUpgradeBought);

		// The panel opens from the armory: the weapons list selects the equipped pistol, whose
		// upgrade button the item panel is given.
		UIArmory armory = ArmoryTests.Armory();
		UIUpgradeItemButton upgrade = armory.GetComponentInChildren<UIItemEdit>(true).upgradeItemButton;
		upgrade.upgradePanel = panel;
		// Pressing the added Button runs upgrade.OnClick, which opens the panel for the item being
		// edited.
		MenuScene.OnClick(upgrade.gameObject.AddComponent<Button>(), upgrade.OnClick);
		MenuScene.MenuCanvas((MenuManager.Type.Armory, armory)).Push(MenuManager.Type.Armory);
		ArmoryTests.PressCategory(PlayerItemData.Type.Weapon);
		MenuScene.Press(upgrade.GetComponent<Button>());
		MenuScene.Frames(0.1f);
		Assert.True(panel.gameObject.activeSelf);
		Assert.Same(pistol, panel.item);

		Assert.True(panel.buttonUpgrade.gameObject.activeSelf);
		// Price 200, next level 2, and 5 of 5 blueprints collected; fire power 10 gains 2 and
		// reaches 12 after the upgrade.
		Assert.Equal(200, panel.buttonUpgrade.textAndPriceVerticalPrice.price.quantity);
		Assert.Equal("2", panel.header.textNextLevel.text);
		Assert.Equal("5/5", panel.blueprintCollected.text.text);
		UIStatBar firePower = Bar(panel.stats, StatData.Type.FirePower);
		Assert.Equal("10", firePower.textValue.text);
		Assert.Equal("+2", firePower.textNextUpgrade.text);
		Assert.True(firePower.textNextUpgrade.gameObject.activeSelf);

		// Press only reaches the button if it is shown and interactable.
		MenuScene.Press(panel.buttonUpgrade.button);

		// 1000 − 200 = 800 money left, and all 5 blueprints are spent.
		Assert.Equal(800, stats.currencyMoney);
		Assert.Equal(2, progress.level);
		Assert.Equal(0, progress.blueprintsCollected);
		Assert.True(panel.stats.isRunningAnimation);
		MenuScene.Frames(2.5f);
		Assert.False(panel.stats.isRunningAnimation);
		firePower = Bar(panel.stats, StatData.Type.FirePower);
		Assert.Equal("12", firePower.textValue.text);
		// At level 2 with no blueprints, the upgrade button hides and the panel asks for the 10
		// still needed.
		Assert.False(panel.buttonUpgrade.gameObject.activeSelf);
		Assert.True(panel.findBlueprintsRoot.gameObject.activeSelf);
		Assert.Equal("10 blueprints left to upgrade", panel.findBlueprintsLeftText.text);

		// Load rereads the saved profile, so the level and the money must have been saved.
		stats.Load();
		Assert.Equal(2, pistol.GetProgress().level);
		Assert.Equal(800, stats.currencyMoney);
	}

	[Fact]
	public void TheUpgradeAnimationGrowsTheBarsInStepWithTheGain()
	{
		MenuScene.Services();
		WeaponData pistol = InventoryData.instance.defaultWeapon as WeaponData;
		UIItemStats itemStats = MenuScene.Build<UIItemStats>("Stats");
		itemStats.item = pistol;
		UIStatBar firePower = Bar(itemStats, StatData.Type.FirePower);
		UIStatBar magSize = Bar(itemStats, StatData.Type.MagSize);

		// The level is set to 3 directly, and the animation runs from the shown values to the new
		// ones.
		pistol.GetProgress().level = 3;

		// The biggest gain (fire power, +5) takes the whole 2 s; magazine size (+4) takes 1.6 s.
		itemStats.RunUpgradeAnimation(2f);
		MenuScene.Frames(1f);
		// Trace: fire power 10→15 over 2 s is 12.5 at 1 s; magazine 12→16 over 1.6 s is 14.5 at 1
		// s; at 1.7 s magazine is at 16 and fire power at about 14.25.
		Assert.InRange(int.Parse(firePower.textValue.text), 12, 13);
		Assert.InRange(int.Parse(magSize.textValue.text), 14, 15);
		MenuScene.Frames(0.7f);
		Assert.Equal("16", magSize.textValue.text);
		Assert.NotEqual("15", firePower.textValue.text);
		MenuScene.Frames(0.4f);
		Assert.Equal("15", firePower.textValue.text);
		Assert.Equal("16", magSize.textValue.text);
	}

	[Fact]
	public void APanelClosedDuringTheUpgradeAnimationShowsTheNextItemItIsOpenedFor()
	{
		MenuScene.Services();
		PlayerItemData pistol = InventoryData.instance.defaultWeapon;
		PlayerItemData shotgun = InventoryData.instance.GetItemByIdent("WeaponShotgun");
		UIItemUpgradePanel panel = MenuScene.Build<UIItemUpgradePanel>("UpgradePanel", false);
		panel.item = pistol;
		panel.PushForm();
		pistol.GetProgress().level = 2;
		panel.stats.RunUpgradeAnimation(2f);
		MenuScene.Frames(0.5f);
		// The panel is closed halfway through the animation with the pistol still shown.
		panel.PopForm();

		panel.item = shotgun;
		panel.PushForm();
		// Reopened for the shotgun, the stats show the shotgun and are not left on the pistol.
		Assert.Same(shotgun, panel.stats.item);
	}

	[Fact]
	public void EnoughBlueprintsUnlockALockedItemWhenClaimed()
	{
		PlayerStats stats = MenuScene.Services();
		PlayerItemData shotgun = InventoryData.instance.GetItemByIdent("WeaponShotgun");
		// After the claim, 1 of these 4 blueprints remains.
		shotgun.GetProgress().AddBlueprints(4);

		UIPendingRewards pending = MenuScene.PendingRewards();
		// Activating the pending rewards shows the unlock panel for the shotgun.
		pending.gameObject.SetActive(true);

		UIUnlockItemPanel unlock = pending.unlockItemPanel;
		Assert.True(unlock.gameObject.activeSelf);
		Assert.Equal(shotgun.GetLocalizedName(), unlock.itemNameText.text);
		unlock.OnClickButtonClaim();
		// 1.5 s lets the claim finish and close both the unlock panel and the pending rewards.
		MenuScene.Frames(1.5f);

		PlayerStats.PlayerItemProgress progress = shotgun.GetProgress();
		Assert.False(progress.locked);
		Assert.True(progress.isNew);
		Assert.Equal(1, progress.blueprintsCollected);
		Assert.False(unlock.gameObject.activeSelf);
		Assert.False(pending.gameObject.activeSelf);

		stats.Load();
		Assert.False(shotgun.GetProgress().locked);
	}
}
