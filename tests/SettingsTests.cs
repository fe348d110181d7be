using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Settings (job 27): UISettings and UIPlayerPrefToggle.
/// </summary>
public class SettingsTests
{
	[Fact]
	public void TogglesAreKeptAndRestoreCloudAndMailAnswer()
	{
		MenuScene.Services();
		MenuManager manager = MenuScene.MenuCanvas();
		LoadingScreenManager loading = MenuScene.Build<LoadingScreenManager>("LoadingScreen");
		UISettings settings = MenuScene.Build<UISettings>("Settings", false);
		settings.PushForm();

		// The music toggle: turned off it mutes the music, and a toggle made later reads it off.
		UIPlayerPrefToggle music = MenuScene.Build<UIPlayerPrefToggle>("MusicToggle", false);
		music.pref = PlayerPrefsHelper.PrefType.Music;
		music.gameObject.SetActive(true);
		Assert.True(music.GetComponent<Toggle>().isOn);
		music.GetComponent<Toggle>().isOn = false;
		Assert.True(AudioManager.instance.musicSource.mute);
		UIPlayerPrefToggle musicLater = MenuScene.Build<UIPlayerPrefToggle>("MusicToggleLater", false);
		musicLater.pref = PlayerPrefsHelper.PrefType.Music;
		musicLater.gameObject.SetActive(true);
		Assert.False(musicLater.GetComponent<Toggle>().isOn);

		// Nothing can be restored here, which the player is told.
		settings.OnRestorePurchasesButtonClicked();
		Assert.True(manager.prompt.gameObject.activeSelf);
		Assert.Equal("Restore purchases", manager.prompt.textHeader.text);

		// The cloud login is refused, and the loading screen does not stay up.
		settings.OnSyncCloudDataButtonClicked();
		Assert.False(loading.loadingScreen.gameObject.activeSelf);

		// Signed in, the sync reloads the profile from the cloud and reopens the menu.
		PlayGamesPlatform.TestSignIn();
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Money, 100);
		PlayerStats.instance.Save(true);
		MenuScene.Frames(0.5f);
		File.Delete(Path.Combine(Application.persistentDataPath, "sd.dat"));
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Money, 50);
		settings.OnSyncCloudDataButtonClicked();
		MenuScene.Frames(1f);
		Assert.Equal(100, PlayerStats.instance.currencyMoney);
		Assert.False(loading.loadingScreen.gameObject.activeSelf);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);

		settings.OnContactUsButtonClicked();
		Assert.StartsWith("mailto:", Application.lastOpenedURL);
		Assert.Contains("subject=", Application.lastOpenedURL);
	}
}
