/*
 * Tests the profile startup, local and cloud saving and the currency rules. It builds the
 * persistent managers by hand on a new temporary folder and steps the engine loop one frame at a
 * time. FirstScene, NewProfile and RunUntilMenu set up and advance each scenario, and SaveFile
 * names the local save that the assertions read and edit. Finish and SyncByCallback drive the
 * cloud storage's synchronization to a result. PlayerStats.instance and the manager singletons are
 * shared state, and each test resets them through FirstScene before it uses them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames;
using GooglePlayGames.OurUtils;
using SaveGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start (job 1), the profile saved and loaded (job 2) and the currencies (job 4), through
/// Startup, PlayerStats, SaveGameManager on local storage and CurrencyManager.
/// </summary>
public class SaveAndCurrencyTests
{
	/// <summary>
	/// Records the answer that CurrencyManager gives a spender, so a test can check both the return
	/// value and the callback.
	/// </summary>
	class Spender : ICurrencySpender
	{
		/// <summary>
		/// Null until DidSpend is called, so an assertion on it also fails when no callback
		/// arrived.
		/// </summary>
		public bool? result;
		public void DidSpend(bool success) { result = success; }
	}

	/// <summary>
	/// A new run of the first scene on an empty save folder: the managers kept across scenes and a
	/// PlayerStats not loaded yet.
	/// </summary>
	static string FirstScene(string folder = null)
	{
		// The engine is reset first so that objects and scenes left by an earlier test cannot
		// answer for the new managers.
		EngineLoop.Reset();
		// A new GUID folder leaves the save empty for each test, and passing an existing folder
		// lets a second launch read what the first one saved.
		folder = folder ?? Path.Combine(Path.GetTempPath(), "services-tests", Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = folder;
		new GameObject("EventManager").AddComponent<EventManager>();
		new GameObject("SaveGameManager").AddComponent<SaveGameManager>();
		new GameObject("CurrencyManager").AddComponent<CurrencyManager>();
		return folder;
	}

	static PlayerStats NewProfile()
	{
		FirstScene();
		// ClearData followed by Load on the empty folder gives an initialized default profile for
		// the test to change.
		PlayerStats.instance.ClearData();
		PlayerStats.instance.Load();
		return PlayerStats.instance;
	}

	static void RunUntilMenu()
	{
		// Stops after at most 300 frames of 1/30 s, which is ten seconds of game time, so callers
		// still assert the scene name afterwards.
		for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "Menu"; i++)
		{
			EngineLoop.Step(1f / 30f);
		}
	}

	static string SaveFile()
	{
		return Path.Combine(Application.persistentDataPath, "sd.dat");
	}

	[Fact]
	public void StartupMakesANewProfileSavesItAndOpensTheMenu()
	{
		FirstScene();
		// The profile is cleared before Startup exists, so Startup finds nothing saved and has to
		// create a new profile.
		PlayerStats.instance.ClearData();
		new GameObject("Startup").AddComponent<Startup>();

		RunUntilMenu();

		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		PlayerStats stats = PlayerStats.instance;
		Assert.True(stats.isInitialized);
		// A new profile starts with full energy.
		Assert.Equal(stats.maxEnergy, stats.currencyEnergy);
		Assert.Equal(InventoryData.instance.defaultWeapon, stats.equippedWeapon.item);
		// Saved as JsonUtility writes: public and [SerializeField] fields, not properties, private
		// fields (the dictionaries) or statics.
		string json = File.ReadAllText(SaveFile());
		Assert.Contains("\"currencyEnergy\":" + stats.maxEnergy, json);
		// The equipped weapon is stored by its ident inside the underscored field, which the next
		// checks contrast with the property name.
		Assert.Contains("\"_equippedWeapon\":{\"itemIdent\":\"" + stats.equippedWeapon.item.ident + "\"", json);
		Assert.Contains("\"_json_itemsProgressArray\":[{\"itemIdent\":", json);
		Assert.DoesNotContain("\"equippedWeapon\"", json);
		Assert.DoesNotContain("\"_itemsProgress\"", json);
		Assert.DoesNotContain("\"misteryPendingRewards\"", json);
	}

	[Fact]
	public void StartupLoadsTheSavedProfile()
	{
		PlayerStats stats = NewProfile();
		string folder = Application.persistentDataPath;
		// Money is raised to 321 and saved, then zeroed in memory, so a value of 321 after the
		// relaunch can only come from the file.
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Money, 321);
		stats.Save();
		stats.currencyMoney = 0;
		// The player also turned the music off in the settings.
		MenuScene.Build<AudioManager>("AudioManager");
		MenuScene.PrefToggle(PlayerPrefsHelper.PrefType.Music).isOn = false;

		// Reusing the same folder makes this a second launch over the first launch's save.
		FirstScene(folder);
		new GameObject("Startup").AddComponent<Startup>();
		RunUntilMenu();

		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.True(PlayerStats.instance.isInitialized);
		Assert.Equal(321, PlayerStats.instance.currencyMoney);
		Assert.False(MenuScene.PrefToggle(PlayerPrefsHelper.PrefType.Music).isOn);
	}

	[Fact]
	public void ProfileSurvivesASaveAndALoad()
	{
		PlayerStats stats = NewProfile();
		// Shotgun progress, money, gold, a campaign mission and the equipped weapon are each set
		// before the save and each set back after it, so every assertion proves a value that was
		// read from the file.
		WeaponData shotgun = InventoryData.instance.weapons.Find(w => w.ident == "WeaponShotgun");
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Money, 250);
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Gold, 7);
		stats.GetItemProgress(shotgun.ident).locked = false;
		stats.GetItemProgress(shotgun.ident).blueprintsCollected = 2;
		stats.GetStageCampaignProgress(1, 1).mission1Completed = true;
		stats.Equip(shotgun, shotgun.GetDefaultSkin());
		stats.Save();

		// Everything changed after the save comes back from the file.
		stats.currencyMoney = 0;
		stats.currencyGold = 0;
		stats.GetItemProgress(shotgun.ident).locked = true;
		stats.GetItemProgress(shotgun.ident).blueprintsCollected = 0;
		stats.GetStageCampaignProgress(1, 1).mission1Completed = false;
		stats.Equip(InventoryData.instance.defaultWeapon, InventoryData.instance.defaultWeapon.GetDefaultSkin());
		stats.Load();

		Assert.True(stats.isInitialized);
		Assert.Equal(250, stats.currencyMoney);
		Assert.Equal(7, stats.currencyGold);
		Assert.False(stats.GetItemProgress(shotgun.ident).locked);
		Assert.Equal(2, stats.GetItemProgress(shotgun.ident).blueprintsCollected);
		Assert.True(stats.GetStageCampaignProgress(1, 1).mission1Completed);
		Assert.Equal(shotgun, stats.equippedWeapon.item);
	}

	[Fact]
	public void StaleItemsFallBackToDefaults()
	{
		PlayerStats stats = NewProfile();
		WeaponData shotgun = InventoryData.instance.weapons.Find(w => w.ident == "WeaponShotgun");
		stats.GetItemProgress(shotgun.ident).locked = false;
		stats.GetItemProgress(shotgun.ident).blueprintsCollected = 2;
		stats.Equip(shotgun, shotgun.GetDefaultSkin());
		stats.Save();
		// The saved weapon is one this version of the game no longer has.
		File.WriteAllText(SaveFile(), File.ReadAllText(SaveFile()).Replace("\"WeaponShotgun\"", "\"WeaponRemoved\""));

		// The loaded profile drops the unknown ident, equips the default weapon instead, and the
		// shotgun, whose saved entry was renamed, falls back to locked with zero blueprints.
		stats.Load();

		Assert.Equal(InventoryData.instance.defaultWeapon, stats.equippedWeapon.item);
		Assert.False(stats.ExistsItemProgress("WeaponRemoved"));
		Assert.True(stats.GetItemProgress(shotgun.ident).locked);
		Assert.Equal(0, stats.GetItemProgress(shotgun.ident).blueprintsCollected);
	}

	/// <summary>
	/// Runs once for each answer the player can give in the conflict panel.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ANewerCloudSaveIsOfferedAndTheChosenOneIsKept(bool chooseRemote)
	{
		PlayerStats stats = NewProfile();
		PlayGamesPlatform.TestSignIn();
		UISaveGameSync sync = MenuScene.Build<UISaveGameSync>("SaveGameSync", false);
		UISaveGameConflict conflict = MenuScene.Build<UISaveGameConflict>("SaveGameConflict", false);
		// The save manager shows its panels through these references, so they are set before any
		// save or load.
		SaveGameManager.instance.syncPanel = sync;
		SaveGameManager.instance.conflictPanel = conflict;
		// Leaving the app sends the profile to the cloud (its answer comes on later frames)...
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Money, 100);
		EngineLoop.SetApplicationPaused(true);
		EngineLoop.Run(0.5f);
		// ...while the device keeps an older save with other progress.
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Money, 400);
		// Local money is now 100 + 400 = 500, against the 100 sent to the cloud on pause.
		stats.Save(false);
		// Dating the local file an hour back makes the cloud copy, sent moments ago, the newer of
		// the two.
		File.SetLastWriteTime(SaveFile(), DateTime.Now.AddHours(-1));

		stats.Load();
		// Load shows the spinner at once, and the loop then steps up to 60 frames, two seconds,
		// for the conflict panel to appear.
		Assert.True(sync.spinner.gameObject.activeSelf);
		for (int i = 0; i < 60 && !conflict.gameObject.activeSelf; i++)
		{
			EngineLoop.Step(1f / 30f);
		}

		Assert.True(sync.ok.gameObject.activeSelf);
		Assert.False(sync.spinner.gameObject.activeSelf);
		Assert.True(conflict.gameObject.activeSelf);
		// The profile stays uninitialized while the player has not chosen between the two saves.
		Assert.False(stats.isInitialized);
		Assert.Equal("500", conflict.textLocalMoney.text);
		Assert.Equal("100", conflict.textRemoteMoney.text);

		if (chooseRemote)
		{
			conflict.OnRemoteButtonClicked();
		}
		else
		{
			conflict.OnLocalButtonClicked();
		}
		// Steps 1.1 s so that the chosen save is applied and both panels close.
		EngineLoop.Run(1.1f);

		int kept = chooseRemote ? 100 : 500;
		Assert.False(conflict.gameObject.activeSelf);
		Assert.False(sync.gameObject.activeSelf);
		Assert.True(stats.isInitialized);
		Assert.Equal(kept, stats.currencyMoney);
		// The trailing comma ends the number, so 100 cannot match a saved 1000, nor 500 a saved
		// 5000.
		Assert.Contains("\"currencyMoney\":" + kept + ",", File.ReadAllText(SaveFile()));

		// The cloud keeps the same: a device without a save gets it back from there.
		EngineLoop.Run(0.5f);
		// With the local file gone, the value can only come back from the cloud copy, so this
		// shows that the cloud now holds the chosen save as well.
		File.Delete(SaveFile());
		stats.Load();
		EngineLoop.Run(0.5f);
		Assert.Equal(kept, stats.currencyMoney);
	}

	/// <summary>Steps the frame loop until the cloud storage's synchronization leaves SYNC.</summary>
	static SynchronizationState Finish(IEnumerator<SynchronizationState> sync, float step = 1f / 30f)
	{
		// MoveNext comes before the state check, so the loop ends as soon as a non-SYNC state is
		// yielded or the enumerator finishes, and 200 steps is the cap.
		for (int i = 0; i < 200 && sync.MoveNext() && sync.Current == SynchronizationState.SYNC; i++)
		{
			EngineLoop.Step(step);
		}
		// When the cap is reached this is still SYNC, which fails any assertion that expects a
		// result.
		return sync.Current;
	}

	static SynchronizationState SyncByCallback(StorageUtilsImplAndroid cloud)
	{
		// Stays SYNC until the callback overwrites it, so a callback that never comes returns SYNC
		// after 200 frames.
		SynchronizationState result = SynchronizationState.SYNC;
		cloud.Synchronize(state => result = state);
		for (int i = 0; i < 200 && result == SynchronizationState.SYNC; i++)
		{
			EngineLoop.Step(1f / 30f);
		}
		return result;
	}

	[Fact]
	public void ACloudSaveTheDeviceFailedToStoreIsFetchedAgainAndLaterSyncsSucceed()
	{
		FirstScene();
		PlayGamesPlatform.TestSignIn();
		// The cloud storage keeps its local copy under this folder, which FirstScene does not
		// create.
		Directory.CreateDirectory(Application.persistentDataPath);
		StorageUtilsImplAndroid otherDevice = new StorageUtilsImplAndroid();
		otherDevice.Init();
		bool written = false;
		// Records whether the other device's write succeeded, and SaveFromOtherDevice resets it
		// before each write and then waits up to 30 frames, one second.
		otherDevice.FileWritten += (file, ok) => written = ok;
		void SaveFromOtherDevice(string text)
		{
			written = false;
			otherDevice.WriteAllText(SaveGameManager.FILE, text);
			for (int i = 0; i < 30 && !written; i++)
			{
				EngineLoop.Step(1f / 30f);
			}
		}
		SaveFromOtherDevice("cloud");
		// This device's copy cannot be written at first: a folder stands in its place.
		Application.persistentDataPath = Path.Combine(Application.persistentDataPath, "device");
		StorageUtilsImplAndroid cloud = new StorageUtilsImplAndroid();
		cloud.Init();
		// The copy's path is taken after persistentDataPath moves, so it lies in the device
		// folder, apart from the file the other device wrote.
		string copy = cloud.BuildPath(SaveGameManager.FILE);
		Directory.CreateDirectory(copy);

		// A directory sitting on the copy's path makes writing the fetched file fail, so the first
		// sync reports FAILED, and once the directory is removed the same cloud object syncs with
		// success.
		Assert.Equal(SynchronizationState.FAILED, Finish(cloud.Synchronize()));
		Directory.Delete(copy);
		Assert.Equal(SynchronizationState.SUCCEEDED, Finish(cloud.Synchronize()));
		Assert.Equal("cloud", File.ReadAllText(copy));

		// A failed sync of one kind does not make the next sync of the other kind fail.
		File.Delete(copy);
		Directory.CreateDirectory(copy);
		Assert.Equal(SynchronizationState.FAILED, Finish(cloud.SynchronizeForceNetwork()));
		Directory.Delete(copy);
		// Each failure is followed by a success of the other kind, plain Synchronize by callback
		// after SynchronizeForceNetwork and the reverse, so a failure of one kind must not linger
		// into the next sync of the other kind.
		Assert.Equal(SynchronizationState.SUCCEEDED, SyncByCallback(cloud));
		File.Delete(copy);
		Directory.CreateDirectory(copy);
		Assert.Equal(SynchronizationState.FAILED, SyncByCallback(cloud));
		Directory.Delete(copy);
		Assert.Equal(SynchronizationState.SUCCEEDED, Finish(cloud.SynchronizeForceNetwork()));

		// The same for a newer save synchronized as a single file.
		SaveFromOtherDevice("newer");
		File.Delete(copy);
		Directory.CreateDirectory(copy);
		Assert.Equal(SynchronizationState.FAILED, Finish(cloud.SynchronizeFile(SaveGameManager.FILE)));
		Directory.Delete(copy);
		Assert.Equal(SynchronizationState.SUCCEEDED, Finish(cloud.SynchronizeFile(SaveGameManager.FILE)));
		Assert.Equal("newer", File.ReadAllText(copy));
	}

	[Fact]
	public void ASyncWhoseAnswersNeverComeTimesOutAndTheNextOneRuns()
	{
		FirstScene();
		PlayGamesPlatform.TestSignIn();
		StorageUtilsImplAndroid cloud = new StorageUtilsImplAndroid();
		cloud.Init();
		// The connection drops: the service's answers stop coming.
		UnityEngine.Object.FindObjectsOfType<PlayGamesHelperObject>()[0].enabled = false;

		// Steps of one second reach the timeout within the 200-step cap, and the second TIME_OUT
		// shows that the next sync still runs and reaches its own timeout.
		Assert.Equal(SynchronizationState.TIME_OUT, Finish(cloud.Synchronize(), 1f));
		Assert.Equal(SynchronizationState.TIME_OUT, Finish(cloud.Synchronize(), 1f));
	}

	[Fact]
	public void CurrenciesAreAddedSpentAndTraded()
	{
		PlayerStats stats = NewProfile();
		CurrencyManager currencies = CurrencyManager.instance;
		int changes = 0;
		// Counts every onCurrencyChanged event, and the five expected come from two adds, one
		// spend and one trade.
		EventManager.instance.onCurrencyChanged.AddListener(t => changes++);

		currencies.AddCurrency(CurrencyData.Type.Gold, 10);
		currencies.AddCurrency(CurrencyData.Type.Scrap, 4);
		Spender spender = new Spender();
		// Gold goes 10 − 3 = 7, then the trade of 5 gold for money leaves 2, and money becomes 5 ×
		// goldConversion.
		Assert.True(currencies.SpendCurrency(spender, CurrencyData.Type.Gold, 3));
		int goldConversion = InventoryData.instance.GetCurrencyByType(CurrencyData.Type.Money).goldConversion;
		Assert.True(currencies.TradeCurrency(CurrencyData.Type.Money, 5));

		Assert.True(spender.result);
		Assert.Equal(2, stats.currencyGold);
		Assert.Equal(5 * goldConversion, stats.currencyMoney);
		Assert.Equal(4, currencies.GetCurrency(CurrencyData.Type.Scrap));
		// The accumulated totals keep the amounts added, 10 gold and 4 scrap, and are not lowered
		// by spending or trading.
		Assert.Equal(10, stats.currencyGoldAccum);
		Assert.Equal(4, stats.currencyScrapAccum);
		Assert.Equal(5, changes);
	}

	[Fact]
	public void SpendingMoreThanHeldIsRefused()
	{
		PlayerStats stats = NewProfile();
		CurrencyManager currencies = CurrencyManager.instance;
		currencies.AddCurrency(CurrencyData.Type.Gold, 4);
		Spender spender = new Spender();

		// With 4 gold held, both a spend of 5 and a trade costing 5 gold are refused, so the
		// spender hears false and neither balance changes.
		Assert.False(currencies.SpendCurrency(spender, new CurrencyPrice(CurrencyData.Type.Gold, 5)));
		Assert.False(currencies.TradeCurrency(CurrencyData.Type.Money, 5));

		Assert.False(spender.result);
		Assert.Equal(4, stats.currencyGold);
		Assert.Equal(0, stats.currencyMoney);
	}

	[Fact]
	public void EnergyRefillsOneUnitPerPeriodUpToTheMaximum()
	{
		PlayerStats stats = NewProfile();
		CurrencyManager currencies = CurrencyManager.instance;
		int period = currencies.energyReloadMinutes;
		// Spending all but two energy units starts the reload countdown, which after one frame
		// lies within a minute of a full period.
		Assert.True(currencies.SpendCurrency(CurrencyData.Type.Energy, stats.maxEnergy - 2));
		EngineLoop.Step(1f / 30f);
		TimeSpan remaining = currencies.GetRemainingTimeForNextEnergyReload();
		Assert.InRange(remaining.TotalMinutes, period - 1, period);

		// The game was closed for two periods and a quarter past the next unit: three units.
		stats.SetDateTrigger("EnergyReload", DateTime.Now.AddMinutes(-(2 * period + period / 4f)));
		EngineLoop.Step(1f / 30f);

		// The assertions treat EnergyReload as the moment the next unit is due. Due 2.25 periods
		// ago, units fall due at −2.25, −1.25 and −0.25 periods, giving 2 + 3 = 5, with the next
		// unit 0.75 period away. The 4f keeps the quarter from being truncated by integer division
		// when period is not a multiple of 4.
		Assert.Equal(5, stats.currencyEnergy);
		Assert.InRange(currencies.GetRemainingTimeForNextEnergyReload().TotalMinutes, period * 0.75 - 1, period * 0.75);

		// A hundred periods would give far more units than there is room for, so energy stops at
		// the maximum and no countdown remains.
		stats.SetDateTrigger("EnergyReload", DateTime.Now.AddMinutes(-100 * period));
		EngineLoop.Step(1f / 30f);

		Assert.Equal(stats.maxEnergy, stats.currencyEnergy);
		Assert.Equal(TimeSpan.Zero, currencies.GetRemainingTimeForNextEnergyReload());
	}
}
