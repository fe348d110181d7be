/*
 * Drives the black market, the crafting panel and the stage finder through built menus and
 * simulated presses, then checks balances, blueprint counts and sold flags. BlackMarket returns a
 * market with six offer tiles that share one detail panel, and that panel's buy button reaches
 * DidBuyItem through a persistent listener. Each test first takes the PlayerStats that its
 * assertions read from MenuScene.Services. Calling stats.Load() before a final assertion checks
 * that the change holds after the stats are read again.
 */
using UnityEditor.Events;
using UnityEngine;
using Xunit;

/// <summary>
/// Blueprint shop, crafting and stage finder (job 22): UIBlackMarket with its
/// UIBlueprintShopItem tiles and UIBlueprintShopItemPanel, UICraftingPanel and
/// UIBlueprintStageFinder.
/// </summary>
public class BlueprintShopTests
{
	/// <summary>
	/// The black market menu with its six offer tiles, which all open the one detail form.
	/// </summary>
	static UIBlackMarket BlackMarket()
	{
		UIBlackMarket market = MenuScene.Build<UIBlackMarket>("BlackMarket", false);
		UIBlueprintShopItemPanel panel = MenuScene.Build<UIBlueprintShopItemPanel>("OfferPanel", false);
		panel.transform.SetParent(market.transform, false);
		// The vertical text-and-price layout is the one whose price field,
		// textAndPriceVerticalPrice, the test reads after opening an offer.
		panel.buyButton.type = UIFormButton.ButtonType.TextAndPriceVertical;
		// A completed spend reaches DidBuyItem only through this listener, and the sold flag, the
		// closed panel and the sold-out mark asserted after the purchase all depend on it.
		UnityEventTools.AddPersistentListener(panel.buyButton.spendCallback, panel.DidBuyItem);
		// Tiles are added in order, so shopItems[index] matches blackMarketBlueprints[index] when
		// the test picks an offer.
		for (int i = 0; i < 6; i++)
		{
			UIBlueprintShopItem tile = MenuScene.Build<UIBlueprintShopItem>("Offer" + i);
			tile.transform.SetParent(market.transform, false);
			tile.shopItemPanel = panel;
			// MenuScene.Press reaches a handler only after MenuScene.OnClick has linked it to the
			// button.
			MenuScene.OnClick(tile.button, tile.OnClick);
			market.shopItems.Add(tile);
		}
		return market;
	}

	[Fact]
	public void ABlackMarketOfferIsBoughtOnce()
	{
		PlayerStats stats = MenuScene.Services();
		stats.level = UIBlackMarket.unlockLevel;
		// The final balance check subtracts the price from this same 10000.
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Money, 10000);
		UIBlackMarket market = BlackMarket();
		MenuManager manager = MenuScene.MenuCanvas((MenuManager.Type.BlackMarket, market));
		manager.Push(MenuManager.Type.BlackMarket);

		// The first unsold offer; its index picks both the saved offer and its tile.
		int index = stats.blackMarketBlueprints.FindIndex(b => !b.sold);
		PlayerStats.BlackMarketBlueprint offer = stats.blackMarketBlueprints[index];
		PlayerItemData item = InventoryData.instance.GetItemByIdent(offer.itemIdent);
		// The price is the item's black market price times the number of blueprints. For example,
		// 50 × 3 = 150, which leaves 10000 − 150 = 9850 money.
		int price = item.blackMarketPrice.quantity * offer.numBlueprints;
		int blueprints = item.GetProgress().blueprintsCollected;
		UIBlueprintShopItem tile = market.shopItems[index];
		// Only an active card is taken (false excludes inactive ones), so a hidden template is not
		// picked up.
		UIBlueprint card = tile.blueprintContainer.GetComponentInChildren<UIBlueprint>(false);
		Assert.Equal(offer.numBlueprints, card.numBlueprints);
		Assert.Equal(price, card.price.quantity);

		MenuScene.Press(tile.button);
		UIBlueprintShopItemPanel panel = tile.shopItemPanel;
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal(price, panel.buyButton.textAndPriceVerticalPrice.price.quantity);

		MenuScene.Press(panel.buyButton.button);
		// The frames give the panel time to close after the spend before the checks run.
		MenuScene.Frames(0.5f);

		Assert.Equal(10000 - price, stats.currencyMoney);
		Assert.Equal(blueprints + offer.numBlueprints, item.GetProgress().blueprintsCollected);
		Assert.True(offer.sold);
		Assert.False(panel.gameObject.activeSelf);
		Assert.True(card.soldOutRoot.gameObject.activeSelf);

		// A sold offer's detail form offers no second purchase.
		MenuScene.Press(tile.button);
		Assert.False(panel.buyButton.gameObject.activeSelf);
		stats.Load();
		Assert.True(stats.blackMarketBlueprints[index].sold);
	}

	[Fact]
	public void CraftingSpendsScrapsAndHandsTheBlueprintsOut()
	{
		PlayerStats stats = MenuScene.Services();
		MenuScene.MenuCanvas();
		PlayerItemData pistol = InventoryData.instance.defaultWeapon;
		UICraftingPanel crafting = MenuScene.Build<UICraftingPanel>("Crafting", false);
		crafting.buttonBuy.type = UIFormButton.ButtonType.TextAndPriceVertical;
		UnityEventTools.AddPersistentListener(crafting.buttonBuy.spendCallback, crafting.OnBlueprintsCrafted);
		int quantity = pistol.GetRemainingBlueprintsForNextUpgrade();
		int price = pistol.scrapPrice * quantity;

		// Short of scraps the button cannot be pressed.
		crafting.blueprint = Blueprint.CreatePlayerItemBlueprint(pistol, quantity);
		crafting.PushForm();
		Assert.False(crafting.buttonBuy.button.interactable);
		crafting.PopForm();

		// Seven scraps more than the price leave exactly 7 after the purchase. For a price of 120,
		// 127 are added and 7 remain.
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Scrap, price + 7);
		crafting.PushForm();
		MenuScene.Press(crafting.buttonBuy.button);
		Assert.Equal(7, stats.currencyScrap);
		// The crafted blueprints wait as one pending reward instead of going straight to the item.
		Assert.Single(stats.GetBlueprintPendingRewards());
		Assert.Equal(quantity, stats.GetBlueprintPendingRewards()[0].quantity);

		// After 1.2 s the crafting form has closed and the pending reward panel is showing.
		MenuScene.Frames(1.2f);
		Assert.False(crafting.gameObject.activeSelf);
		UIBlueprintRewardPanel rewards = UIPendingRewards.instance.blueprintRewardPanel;
		Assert.True(rewards.gameObject.activeSelf);
		// Tapping the reward's card is what adds the blueprints to the pistol's progress.
		rewards.scroll.content.GetComponentInChildren<UIBlueprint>(false).OnClick();
		Assert.Equal(quantity, pistol.GetProgress().blueprintsCollected);
	}

	[Fact]
	public void TheStageFinderListsTheStagesStillGivingTheItem()
	{
		PlayerStats stats = MenuScene.Services();
		UIMenu campaign = MenuScene.Build<UIMenu>("Campaign", false);
		MenuManager manager = MenuScene.MenuCanvas((MenuManager.Type.Campaign, campaign));
		PlayerItemData shotgun = InventoryData.instance.GetItemByIdent("WeaponShotgun");
		// Region 1 is done, its shotgun reward (1-2) already won; only the stages reached count.
		for (int stage = 1; stage <= 3; stage++)
		{
			stats.GetStageCampaignProgress(1, stage).mission1Completed = true;
		}
		// With stage 1-2's reward taken, the single row left points into region 2: its text reads
		// Stage 1, and pressing it welcomes region 2.
		stats.GetStageCampaignProgress(1, 2).mission3Completed = true;

		UIBlueprintStageFinder finder = MenuScene.Build<UIBlueprintStageFinder>("StageFinder", false);
		finder.item = shotgun;
		finder.PushForm();

		Assert.Equal(1, finder.scroll.content.childCount);
		UIBlueprintStageFinderRow row = finder.scroll.content.GetChild(0).GetComponent<UIBlueprintStageFinderRow>();
		Assert.Equal("Stage 1", row.stageText.text);
		// Only the leading number is checked, so the rest of the wording can change.
		Assert.StartsWith("3 ", row.blueprintsDescription.text);

		MenuScene.OnClick(row.button, row.OnButtonClicked);
		MenuScene.Press(row.button);
		Assert.Equal(MenuManager.Type.Campaign, manager.GetCurrentMenu());
		Assert.Equal(2, UICampaign.welcomeStage.campaign.region);
		Assert.False(finder.gameObject.activeSelf);
		UICampaign.welcomeStage = null;
	}
}
