using UnityEngine;
using Xunit;

/// <summary>
/// In-stage power-up shop (job 24): PowerUpShopHUD with its PowerUpShopItem entries.
/// </summary>
public class PowerUpShopTests
{
	static PowerUpData PowerUp(string key, int gold)
	{
		PowerUpData powerUp = ScriptableObject.CreateInstance<PowerUpData>();
		powerUp.keyName = key;
		powerUp.keyDescription = key;
		powerUp.price = new CurrencyPrice(CurrencyData.Type.Gold, gold);
		return powerUp;
	}

	[Fact]
	public void APowerUpIsBoughtOnceWithCurrency()
	{
		PlayerStats stats = MenuScene.Services();
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Gold, 25);
		PowerUpShopHUD shop = MenuScene.Build<PowerUpShopHUD>("PowerUpShop", false);
		shop.powerUps = new System.Collections.Generic.List<PowerUpData> { PowerUp("PowerUpHealth", 20), PowerUp("PowerUpGrenade", 10) };
		shop.gameObject.SetActive(true);
		MenuScene.Frames(0.1f);

		Assert.Equal(2, shop.powerUpContainer.childCount);
		PowerUpShopItem health = shop.powerUpContainer.GetChild(0).GetComponent<PowerUpShopItem>();
		PowerUpShopItem grenade = shop.powerUpContainer.GetChild(1).GetComponent<PowerUpShopItem>();
		Assert.Equal(LanguageText("PowerUpHealth"), health.itemName.text);
		Assert.Equal("20", health.itemPrice.quantityText.text);

		health.OnClick();
		Assert.Equal(5, stats.currencyGold);
		Assert.False(health.button.enabled);

		// Not enough gold left for the grenade: refused, and it stays on offer.
		grenade.OnClick();
		Assert.Equal(5, stats.currencyGold);
		Assert.True(grenade.button.enabled);
	}

	static string LanguageText(string key)
	{
		return SmartLocalization.LanguageManager.Instance.GetTextValue(key);
	}
}
