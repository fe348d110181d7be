/*
 * Opens the shop on a menu canvas, opens the first tile's pack panel and presses its rows and its
 * buy button. The purchase is refused in the first test and approved through
 * IAPManager.TestApprovePurchases in the second. Shop, OpenPack and the tests share the
 * PlayerStats from MenuScene.Services, whose pending rewards, purchased IAPs and money the
 * assertions read.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Shop and packs (job 23): UIShop with UIShopItem tiles, UIPackShopInfo and UIPackShopRow, on the
/// billing stand-in.
/// </summary>
public class ShopTests
{
	static UIShop Shop()
	{
		UIShop shop = MenuScene.Build<UIShop>("Shop", false);
		// The tile prefab is set while the shop is still inactive, before it lists the available
		// IAPs as tiles.
		shop.currencyShopItemPrefab = MenuScene.Prefab<UIShopItem>("ShopItem").transform;
		return shop;
	}

	static UIPackShopInfo OpenPack(UIShop shop)
	{
		// The first tile is the first pack that GetAvailableIAPs returns, as the first test checks
		// by its title.
		UIShopItem tile = shop.scroll.content.GetChild(0).GetComponent<UIShopItem>();
		// The handler is wired to the button first, so the press reaches the tile as a real click
		// would.
		MenuScene.OnClick(tile.button, tile.OnClick);
		MenuScene.Press(tile.button);
		return shop.packShopInfo;
	}

	[Fact]
	public void PacksAreListedAndAnUnpaidPurchaseGrantsNothing()
	{
		PlayerStats stats = MenuScene.Services();
		UIShop shop = Shop();
		MenuManager manager = MenuScene.MenuCanvas((MenuManager.Type.Shop, shop));
		manager.Push(MenuManager.Type.Shop);

		IAPData pack = InventoryData.instance.GetAvailableIAPs().Find(iap => iap.iapType == IAPData.Type.Pack);
		Assert.Equal(InventoryData.instance.GetAvailableIAPs().Count, shop.scroll.content.childCount);
		UIShopItem tile = shop.scroll.content.GetChild(0).GetComponent<UIShopItem>();
		Assert.Equal(pack.GetLocalizedName(), tile.textTitle.text);
		Assert.True(tile.button.interactable);

		UIPackShopInfo info = OpenPack(shop);
		MenuScene.Frames(0.1f);
		Assert.True(info.gameObject.activeSelf);
		// No price text has been filled in for the buy button.
		Assert.Equal(string.Empty, info.buyButton.normalText.text);
		// One row per blueprint, then the gold and the money; a blueprint row explains its item.
		Assert.Equal(pack.pack.blueprints.Count + 2, info.packRowsContainer.childCount);
		UIItemBlueprintHelp help = MenuScene.Build<UIItemBlueprintHelp>("BlueprintHelp");
		UIPackShopRow row = info.packRowsContainer.GetChild(0).GetComponent<UIPackShopRow>();
		MenuScene.OnClick(row.rowButton, row.OnButtonClicked);
		MenuScene.Press(row.rowButton);
		Assert.True(help.panel.gameObject.activeSelf);
		Assert.Equal(pack.pack.blueprints[0].playerItem.GetLocalizedNameTaggedWithRarityColor(), help.textItemName.text);
		Assert.Same(pack.pack.blueprints[0], help.uiBlueprint.blueprint);

		// Without an approved purchase, nothing is recorded or granted, money is unchanged and the
		// pack panel stays open.
		int money = stats.currencyMoney;
		info.OnBuyButtonClicked();
		MenuScene.Frames(0.5f);

		Assert.Empty(stats.pendingRewards);
		Assert.Empty(stats.purchasedIAPs);
		Assert.Equal(money, stats.currencyMoney);
		Assert.True(info.gameObject.activeSelf);
		Assert.False(UIPendingRewards.instance.gameObject.activeSelf);
	}

	[Fact]
	public void APaidPackGoesToThePendingRewardsAndSellsOut()
	{
		PlayerStats stats = MenuScene.Services();
		UIShop shop = Shop();
		MenuManager manager = MenuScene.MenuCanvas((MenuManager.Type.Shop, shop));
		manager.Push(MenuManager.Type.Shop);
		UIPackShopInfo info = OpenPack(shop);
		IAPData pack = info.packData;

		// With purchases approved, the pack is recorded as bought, its blueprints, gold and money
		// wait as pending rewards, and its tile shows as sold out.
		IAPManager.TestApprovePurchases = true;
		info.OnBuyButtonClicked();

		Assert.Contains(pack.ident, stats.purchasedIAPs);
		Assert.Equal(pack.pack.blueprints.Count, stats.GetBlueprintPendingRewards().Count);
		Assert.Equal(pack.pack.gold, stats.GetCurrencyPendingRewards(CurrencyData.Type.Gold)[0].quantity);
		Assert.Equal(pack.pack.money, stats.GetCurrencyPendingRewards(CurrencyData.Type.Money)[0].quantity);
		Assert.False(info.gameObject.activeSelf);
		Assert.True(UIPendingRewards.instance.currencyRewardPanel.gameObject.activeSelf);
		UIShopItem tile = shop.scroll.content.GetChild(0).GetComponent<UIShopItem>();
		Assert.False(tile.button.interactable);
		Assert.True(tile.soldOut.gameObject.activeSelf);
	}
}
