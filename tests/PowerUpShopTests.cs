using UnityEngine;
using Xunit;

/// <summary>
/// In-stage power-up shop (job 24): PowerUpShopHUD with its PowerUpShopItem entries, in the Game
/// scene before the stage starts.
/// </summary>
public class PowerUpShopTests : System.IDisposable
{
	public void Dispose()
	{
		GameScene.Leave();
	}

	static PowerUpData PowerUp(string key, int gold, MamboBody.MamboBodyPowerUpType type)
	{
		PowerUpData powerUp = (PowerUpData)ScriptableObject.CreateInstance(typeof(PowerUpData));
		powerUp.keyName = key;
		powerUp.keyDescription = key;
		powerUp.price = new CurrencyPrice(CurrencyData.Type.Gold, gold);
		powerUp.type = type;
		return powerUp;
	}

	[Fact]
	public void APowerUpIsBoughtOnceWithCurrencyAndApplied()
	{
		PlayerStats stats = GameScene.NewProfile();
		GameScene.Open();
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Gold, 25);
		PowerUpShopHUD shop = MenuScene.Build<PowerUpShopHUD>("PowerUpShop", false);
		shop.powerUps = new System.Collections.Generic.List<PowerUpData>
		{
			PowerUp("PowerUpFastShots", 20, MamboBody.MamboBodyPowerUpType.FastShots),
			PowerUp("PowerUpInfiniteAmmo", 10, MamboBody.MamboBodyPowerUpType.InfiniteAmmo)
		};
		shop.gameObject.SetActive(true);
		EngineLoop.Step(1f / 30f);

		Assert.Equal(2, shop.powerUpContainer.childCount);
		PowerUpShopItem fastShots = shop.powerUpContainer.GetChild(0).GetComponent<PowerUpShopItem>();
		PowerUpShopItem infiniteAmmo = shop.powerUpContainer.GetChild(1).GetComponent<PowerUpShopItem>();
		Assert.Equal("Fast shots!", fastShots.itemName.text);
		Assert.Equal("20", fastShots.itemPrice.quantityText.text);
		MamboBody body = GameScene.player.body;
		int changes = 0;
		EventManager.instance.onPowerUpChange.AddListener(() => changes++);

		fastShots.OnClick();
		Assert.Equal(5, stats.currencyGold);
		Assert.True(body.IsPowerUpEnabled(MamboBody.MamboBodyPowerUpType.FastShots));
		Assert.Equal(1, changes);
		Assert.False(fastShots.button.enabled);

		// Not enough gold left for infinite ammo: refused, not applied, and it stays on offer.
		infiniteAmmo.OnClick();
		Assert.Equal(5, stats.currencyGold);
		Assert.False(body.IsPowerUpEnabled(MamboBody.MamboBodyPowerUpType.InfiniteAmmo));
		Assert.True(infiniteAmmo.button.enabled);
	}
}
