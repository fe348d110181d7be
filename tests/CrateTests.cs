using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Crates (job 21): UIWarehouse with UICrateShowroom, UICrateOpening and the blueprint reward
/// panel of the pending rewards.
/// </summary>
public class CrateTests
{
	static UIWarehouse Warehouse()
	{
		UIWarehouse warehouse = MenuScene.Build<UIWarehouse>("Warehouse", false);
		// The showroom hands each bought crate to this opening.
		warehouse.crateShowroom.crateOpening = warehouse.crateOpening;
		UIFormButton buy = warehouse.crateShowroom.buyButton;
		buy.type = UIFormButton.ButtonType.TextAndPriceVertical;
		// OnBuyCrate is wired to spendCallback, so a paid press buys the crate.
		UnityEventTools.AddPersistentListener(buy.spendCallback, warehouse.crateShowroom.OnBuyCrate);
		return warehouse;
	}

	static MenuManager Menus(UIWarehouse warehouse)
	{
		// All four warehouse menu types map to the one warehouse object, so pushing any of them
		// shows it.
		return MenuScene.MenuCanvas(
			(MenuManager.Type.Warehouse, warehouse),
			(MenuManager.Type.WarehouseCrateShowroom, warehouse),
			(MenuManager.Type.WarehouseCrateShowroomClassic, warehouse),
			(MenuManager.Type.WarehouseCrateOpening, warehouse));
	}

	/// <summary>
	/// This sums the blueprints across all player items, since a crate's cards may land on any
	/// item.
	/// </summary>
	static int BlueprintsCollected()
	{
		int total = 0;
		foreach (PlayerItemData item in InventoryData.instance.GetAllPlayerItems())
		{
			total += item.GetProgress().blueprintsCollected;
		}
		return total;
	}

	[Fact]
	public void ACrateIsPaidForAndItsBlueprintsAreAdded()
	{
		PlayerStats stats = MenuScene.Services();
		stats.level = 2;
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Money, 600);
		CrateData classic = InventoryData.instance.GetCrateByType(CrateData.Type.Classic);
		// The free crate's timer is reset so the crate costs its price of 500. From 600 that
		// leaves 100.
		classic.ResetTimeForNextFreeCrate();
		UIWarehouse warehouse = Warehouse();
		MenuManager manager = Menus(warehouse);
		UICrateShowroom showroom = warehouse.crateShowroom;

		manager.Push(MenuManager.Type.WarehouseCrateShowroomClassic);
		Assert.True(showroom.gameObject.activeSelf);
		// The showroom shows one entry for each item the crate can give.
		Assert.Equal(new CrateLoot(classic).GetAvailableItemList().Count, showroom.scroll.scroll.content.childCount);
		Assert.Equal(500, showroom.buyButton.textAndPriceVerticalPrice.price.quantity);

		int blueprintsBefore = BlueprintsCollected();
		MenuScene.Press(showroom.buyButton.button);
		Assert.Equal(100, stats.currencyMoney);
		Assert.Equal(classic.numBlueprints, stats.GetBlueprintPendingRewards().Count);
		Assert.Equal(MenuManager.Type.WarehouseCrateOpening, manager.GetCurrentMenu());
		Assert.True(warehouse.crateOpening.gameObject.activeSelf);
		// The header is hidden during the opening, and its alpha is back to 1 once the rewards
		// close.
		Assert.Equal(0f, UIHeader.instance.canvasGroup.alpha);

		// The opening animation's flash hands the cards out face down; each tap discovers one.
		UIBlueprintRewardPanel rewards = UIPendingRewards.instance.blueprintRewardPanel;
		// The prefab gets a Button with its click wired before the flash, so every card cloned
		// from it can be pressed.
		MenuScene.OnClick(rewards.blueprintPrefab.gameObject.AddComponent<Button>(), rewards.blueprintPrefab.OnClick);
		// The flash event is raised by hand to deal the cards.
		EventManager.instance.onCrateAnimationFlash.Invoke();
		Assert.True(rewards.gameObject.activeSelf);
		foreach (UIBlueprint card in rewards.scroll.content.GetComponentsInChildren<UIBlueprint>())
		{
			Assert.True(card.secretRoot.gameObject.activeSelf);
			MenuScene.Press(card.GetComponent<Button>());
			Assert.False(card.secretRoot.gameObject.activeSelf);
		}
		// Time is allowed for the cards to turn.
		MenuScene.Frames(1.6f);
		MenuScene.OnClick(rewards.closeButton, rewards.OnClickButtonClose);
		MenuScene.Press(rewards.closeButton);
		MenuScene.Frames(1f);

		Assert.Empty(stats.pendingRewards);
		// Each card ends either as blueprints on an item or as scrap, so the two sum to the
		// crate's count.
		Assert.Equal(classic.numBlueprints, BlueprintsCollected() - blueprintsBefore + stats.currencyScrap);
		Assert.False(UIPendingRewards.instance.gameObject.activeSelf);
		Assert.Equal(MenuManager.Type.WarehouseCrateShowroomClassic, manager.GetCurrentMenu());
		Assert.True(showroom.gameObject.activeSelf);
		Assert.Equal(1f, UIHeader.instance.canvasGroup.alpha);

		// A second crate in the same visit deals its own cards only, and the panel closes once they are turned.
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Money, 400);
		MenuScene.Press(showroom.buyButton.button);
		EventManager.instance.onCrateAnimationFlash.Invoke();
		UIBlueprint[] cards = rewards.scroll.content.GetComponentsInChildren<UIBlueprint>();
		Assert.Equal(classic.numBlueprints, cards.Length);
		foreach (UIBlueprint card in cards)
		{
			MenuScene.Press(card.GetComponent<Button>());
		}
		MenuScene.Frames(1.6f);
		Assert.True(rewards.closeButton.gameObject.activeSelf);
	}

	[Fact]
	public void ACrateRollsOneBlueprintOfTheGuaranteedRarityAndNoOtherRepeats()
	{
		PlayerStats stats = MenuScene.Services();
		stats.level = 2;
		CrateData classic = InventoryData.instance.GetCrateByType(CrateData.Type.Classic);
		UIWarehouse warehouse = Warehouse();
		MenuManager manager = Menus(warehouse);
		manager.Push(MenuManager.Type.WarehouseCrateShowroomClassic);

		// Crate rolls are random, so the rule is checked over 20 rolls.
		for (int roll = 0; roll < 20; roll++)
		{
			// Clearing the pending rewards counts each roll on its own.
			stats.pendingRewards.Clear();
			// OnBuyCrate is called directly, with no button and no payment.
			warehouse.crateShowroom.OnBuyCrate();

			// An item comes twice only when it is the one item of the guaranteed rarity.
			HashSet<string> idents = new HashSet<string>();
			bool guaranteed = false;
			Assert.Equal(classic.numBlueprints, stats.pendingRewards.Count);
			foreach (PlayerStats.PendingReward reward in stats.pendingRewards)
			{
				bool rare = InventoryData.instance.GetItemByIdent(reward.itemIdent).rarity >= classic.rarityGuaranteed;
				// HashSet.Add gives false on a repeat, so a repeat passes only for an item of the
				// guaranteed rarity.
				Assert.True(idents.Add(reward.itemIdent) || rare);
				guaranteed |= rare;
			}
			// Every roll holds at least one item of the guaranteed rarity.
			Assert.True(guaranteed);
		}
	}

	[Fact]
	public void TheFreeCrateCostsNothingAndRestartsItsTimer()
	{
		PlayerStats stats = MenuScene.Services();
		stats.level = 2;
		CrateData classic = InventoryData.instance.GetCrateByType(CrateData.Type.Classic);
		UIWarehouse warehouse = Warehouse();
		MenuManager manager = Menus(warehouse);
		manager.Push(MenuManager.Type.WarehouseCrateShowroomClassic);
		// The timer is not reset here, so the free crate is on offer and the price reads 0.
		Assert.Equal(0, warehouse.crateShowroom.buyButton.textAndPriceVerticalPrice.price.quantity);

		MenuScene.Press(warehouse.crateShowroom.buyButton.button);

		Assert.Equal(classic.numBlueprints, stats.GetBlueprintPendingRewards().Count);
		Assert.False(classic.IsFreeCrateAvailable());
		Assert.Equal(MenuManager.Type.WarehouseCrateOpening, manager.GetCurrentMenu());
	}

	[Fact]
	public void AVideoCrateGivesOneBlueprintOnlyForAWatchedVideo()
	{
		PlayerStats stats = MenuScene.Services();
		stats.level = 2;
		InventoryData.instance.GetCrateByType(CrateData.Type.Classic).ResetTimeForNextFreeCrate();
		UIWarehouse warehouse = Warehouse();
		MenuManager manager = Menus(warehouse);
		manager.Push(MenuManager.Type.WarehouseCrateShowroomClassic);
		UICrateShowroom showroom = warehouse.crateShowroom;
		Assert.True(showroom.videoButton.gameObject.activeSelf);

		// The ad is asked for, but no video is watched: nothing is given.
		showroom.OnPlayVideoButtonClick();
		// A request with no watch reported must give nothing.
		MenuScene.Frames(0.5f);
		Assert.Empty(stats.pendingRewards);
		Assert.False(UIPendingRewards.instance.gameObject.activeSelf);

		// A watched video gives one blueprint card, and the next video must wait.
		Assert.True(VideoRewardManager.TestReportVideoWatched());
		UIBlueprintRewardPanel rewards = UIPendingRewards.instance.blueprintRewardPanel;
		Assert.True(rewards.gameObject.activeSelf);
		Assert.Equal(1, rewards.scroll.content.childCount);
		Assert.False(showroom.videoButton.gameObject.activeSelf);
		Assert.True(showroom.nextVideo.gameObject.activeSelf);
	}

	[Fact]
	public void MysteryCardsBeyondTheFreePicksCostGold()
	{
		PlayerStats stats = MenuScene.Services();
		// misteryPendingRewards is static, so it is cleared of anything left by other tests.
		PlayerStats.misteryPendingRewards.Clear();
		PlayerStats.misteryPendingRewards.Add(PlayerStats.PendingReward.CreateMoneyReward(100));
		PlayerStats.misteryPendingRewards.Add(PlayerStats.PendingReward.CreateMoneyReward(200));
		PlayerStats.misteryPendingRewards.Add(PlayerStats.PendingReward.CreateMoneyReward(300));
		stats.safeMisteryPendingRewards.Add(PlayerStats.PendingReward.CreateMoneyReward(100));

		// The mystery prize: three cards shuffled face down, one of them free to pick.
		MenuScene.MenuCanvas();
		UIBlueprintRewardPanel rewards = UIPendingRewards.instance.blueprintRewardPanel;
		Assert.True(rewards.gameObject.activeSelf);
		// Time is allowed for the cards to be shuffled and laid out.
		MenuScene.Frames(4f);
		UIBlueprint[] cards = rewards.scroll.content.GetComponentsInChildren<UIBlueprint>();
		Assert.Equal(3, cards.Length);
		cards[0].OnClick();
		int firstPick = stats.currencyMoney;
		// The first pick is free: money rises from 0.
		Assert.True(firstPick > 0);

		// The others now cost 20 gold each: without it the fast shop is offered instead.
		Assert.True(cards[1].discoverPriceRoot.gameObject.activeSelf);
		cards[1].OnClick();
		Assert.True(cards[1].secretRoot.gameObject.activeSelf);
		Assert.True(rewards.fastShop.gameObject.activeSelf);
		Assert.Equal(IAPData.Type.Gold, Assert.Single(rewards.fastShop.iaps).iapType);
		// A refused pick turns no card and gives no money.
		Assert.Equal(firstPick, stats.currencyMoney);

		// Exactly 20 gold is added, so the pick leaves 0.
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Gold, 20);
		cards[1].OnClick();
		Assert.False(cards[1].secretRoot.gameObject.activeSelf);
		Assert.Equal(0, stats.currencyGold);
		Assert.Equal(firstPick + cards[1].blueprint.quantity, stats.currencyMoney);
	}

	[Fact]
	public void TwoRewardsForAnItemGiveNoMoreBlueprintsThanTheyHold()
	{
		PlayerStats stats = MenuScene.Services();
		PlayerItemData pistol = InventoryData.instance.defaultWeapon;
		// remaining + 5 is more than the pistol can still take before max level.
		int remaining = pistol.GetRemainingBlueprintsForMaxUpgrade();
		stats.pendingRewards.Add(PlayerStats.PendingReward.CreateBlueprintReward(pistol.ident, remaining + 5));
		stats.pendingRewards.Add(PlayerStats.PendingReward.CreateBlueprintReward(pistol.ident, 3));

		// The first reward already passes max level, so the second one goes to scraps whole.
		MenuScene.MenuCanvas();
		UIBlueprintRewardPanel rewards = UIPendingRewards.instance.blueprintRewardPanel;
		Assert.True(rewards.gameObject.activeSelf);
		UIBlueprint[] cards = rewards.scroll.content.GetComponentsInChildren<UIBlueprint>();
		Assert.Equal(2, cards.Length);
		Assert.Equal(remaining + 5, cards[0].blueprint.quantity);
		Assert.Equal(3, cards[1].blueprint.quantity);
		// The flag name forceCollectScaps is spelled as it stands.
		Assert.True(cards[1].blueprint.forceCollectScaps);
	}
}
