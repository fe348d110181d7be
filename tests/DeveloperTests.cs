/*
 * Drives the developer panel and console on menus built with the MenuScene helpers. Some buttons
 * reload the menu scene, so the tests step frames with RunUntilMenuLoads and then check what the
 * reloaded scene reads back from saved data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Developer tools (job 29): UIDeveloper and UIDeveloperConsole.
/// </summary>
public class DeveloperTests
{
	static void RunUntilMenuLoads()
	{
		// Up to 300 steps of 1/30 s, ten seconds of game time. The loop ends quietly at the limit,
		// so callers assert on the scene name afterwards.
		for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "Menu"; i++)
		{
			EngineLoop.Step(1f / 30f);
		}
	}

	[Fact]
	public void CurrenciesAreSetAndALevelUpIsQueued()
	{
		PlayerStats stats = MenuScene.Services();
		UIDeveloper developer = MenuScene.Build<UIDeveloper>("Developer");
		Assert.Equal("0", developer.inputFieldMoney.text);

		developer.inputFieldMoney.text = "1234";
		developer.OnSetMoneyButtonClicked();
		developer.inputFieldEnergy.text = "3";
		developer.OnSetEnergyButtonClicked();
		Assert.Equal(1234, stats.currencyMoney);
		Assert.Equal(3, stats.currencyEnergy);

		// A level up queues exactly the experience missing, for the reloaded menu to pay.
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Experience, 40);
		developer.OnLevelUpButtonClicked();
		// The missing experience is rank 2's threshold less the 40 already held. For example, a
		// threshold of 100 leaves 60 pending.
		int needed = InventoryData.instance.GetRangeByLevel(2).experience - 40;
		Assert.Equal(needed, stats.GetCurrencyPendingRewards(CurrencyData.Type.Experience)[0].quantity);
		RunUntilMenuLoads();
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		// Reading the profile back from its save shows that the money set through the panel was
		// saved.
		stats.Load();
		Assert.Equal(1234, stats.currencyMoney);
	}

	[Fact]
	public void TheConsoleShowsTheLogAndClearDataStartsANewProfile()
	{
		PlayerStats stats = MenuScene.Services();
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Money, 500);
		// Saved with 500 money, so the check after clearing shows the stored profile was really
		// replaced.
		stats.Save();
		UIDeveloper developer = MenuScene.Build<UIDeveloper>("Developer", false);
		UIDeveloperConsole console = MenuScene.Build<UIDeveloperConsole>("Console", false);
		developer.console = console.transform;
		developer.gameObject.SetActive(true);

		developer.OnOpenConsoleButtonClicked();
		Assert.True(developer.console.gameObject.activeSelf);
		Assert.False(developer.gameObject.activeSelf);
		Debug.Log("console check");
		MenuScene.Frames(1.1f);
		Assert.Contains("console check", console.textConsole.text);

		// Clearing also resets the settings; the reloaded menu reads a new profile.
		MenuScene.PrefToggle(PlayerPrefsHelper.PrefType.Music).isOn = false;
		developer.gameObject.SetActive(true);
		developer.OnClearDataButtonClicked();
		RunUntilMenuLoads();
		// A different PlayerStats instance shows the reloaded menu built a new profile instead of
		// keeping the old one.
		Assert.NotSame(stats, PlayerStats.instance);
		Assert.True(PlayerStats.instance.isInitialized);
		// The 500 saved before clearing now reads 0, and the music setting switched off above is
		// back on.
		Assert.Equal(0, PlayerStats.instance.currencyMoney);
		Assert.True(MenuScene.PrefToggle(PlayerPrefsHelper.PrefType.Music).isOn);
	}
}
