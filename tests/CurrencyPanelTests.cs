/*
 * Checks the energy panel's gold purchase and the currency conversion panel. Energy is set to 2,
 * and a score showing it against its maximum reads 2/10. A first buy press with no gold changes
 * nothing. With 40 gold, the 30-gold fill raises energy to 10, leaves 10 gold and hides the buy
 * button. The conversion panel reports its outcome through an EventManager event: false when gold
 * is short, after which the shop pop-up shows, and true when the trade runs.
 */
using UnityEditor.Events;
using UnityEngine;
using Xunit;

/// <summary>
/// Currencies and energy on screen (job 4): UIEnergyPanel with its UIFormButton, UICurrencyScore
/// and UICurrencyConversionPanel.
/// </summary>
public class CurrencyPanelTests
{
	[Fact]
	public void TheEnergyPanelFillsEnergyForGoldOnlyWhenItIsHeld()
	{
		PlayerStats stats = MenuScene.Services();
		MenuScene.MenuCanvas();
		// Adding 2 minus the current energy leaves exactly 2, whatever the starting amount.
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Energy, 2 - stats.currencyEnergy);
		UICurrencyScore energyScore = MenuScene.Build<UICurrencyScore>("EnergyScore", false);
		energyScore.currencyType = CurrencyData.Type.Energy;
		// showMax appends the maximum, which gives the "2/10" form.
		energyScore.showMax = true;
		energyScore.gameObject.SetActive(true);

		UIEnergyPanel panel = MenuScene.Build<UIEnergyPanel>("EnergyPanel", false);
		panel.fillEnergyPrice = new CurrencyPrice(CurrencyData.Type.Gold, 30);
		panel.buyButton.type = UIFormButton.ButtonType.TextAndPriceVertical;
		// The fill only happens through this spend callback.
		UnityEventTools.AddPersistentListener(panel.buyButton.spendCallback, panel.OnFillEnergyBought);
		panel.PushForm();
		MenuScene.Frames(0.2f);
		Assert.Equal("2/10", energyScore.currencyQuantity.text);
		Assert.True(panel.buyButton.gameObject.activeSelf);
		Assert.True(panel.timeRoot.gameObject.activeSelf);
		// The price shows the gold's icon: the blank sprite named in the currency's data.
		Assert.Equal("CurrencyGoldIcon", panel.buyButton.textAndPriceVerticalPrice.icon.sprite.name);

		// Without the gold the fill is refused and nothing changes.
		MenuScene.Press(panel.buyButton.button);
		Assert.Equal(2, stats.currencyEnergy);

		// 40 gold against the 30 price leaves the 10 gold asserted below.
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Gold, 40);
		MenuScene.Press(panel.buyButton.button);
		Assert.Equal(10, stats.currencyEnergy);
		Assert.Equal(10, stats.currencyGold);
		// A second of frames lets the score text catch up to the new energy.
		MenuScene.Frames(1f);
		Assert.Equal("10/10", energyScore.currencyQuantity.text);
		Assert.False(panel.buyButton.gameObject.activeSelf);
	}

	[Fact]
	public void TheConversionPanelTradesGoldOrSendsToTheShop()
	{
		PlayerStats stats = MenuScene.Services();
		UICurrencyConversionPanel panel = MenuScene.Build<UICurrencyConversionPanel>("Conversion", false);
		panel.currencyFromType = CurrencyData.Type.Gold;
		panel.currencyFromQuantity = 5;
		panel.currencyToType = CurrencyData.Type.Money;
		// The shop pop-up starts hidden, so seeing it active later shows that the panel opened it.
		panel.shopPopup.gameObject.SetActive(false);
		// Stays null until the panel raises its closed event, then holds the reported success.
		bool? closedWith = null;
		EventManager.instance.onCurrencyConversionPanelClosedEvent.AddListener(success => closedWith = success);
		int perGold = InventoryData.instance.GetCurrencyByType(CurrencyData.Type.Money).goldConversion;

		panel.gameObject.SetActive(true);
		// With no gold held, accepting reports false, opens the shop and adds no money.
		panel.OnAcceptButtonClick();
		Assert.False(closedWith);
		Assert.True(panel.shopPopup.gameObject.activeSelf);
		Assert.Equal(0, stats.currencyMoney);

		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Gold, 5);
		panel.gameObject.SetActive(true);
		// With 5 gold held, the trade uses all of it. At a rate of 100 per gold, 500 money arrives
		// and gold drops to 0.
		panel.OnAcceptButtonClick();
		Assert.True(closedWith);
		Assert.Equal(0, stats.currencyGold);
		Assert.Equal(5 * perGold, stats.currencyMoney);
	}
}
