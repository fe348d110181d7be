// The start: what the engine does when the app opens. The first scene holds the game's start-up
// object (Startup) and the managers kept across scenes; the frame loop runs until Startup has
// loaded the profile and the Menu scene is loaded. Then the outcome is printed.
// The profile lives in $GAME_PROFILE_DIR (default ./profile), so a second run loads what the first
// one saved.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	const float FrameSeconds = 1f / 30f;
	const int MaxFrames = 30 * 60;

	public static int Main(string[] args)
	{
		string profileDir = Environment.GetEnvironmentVariable("GAME_PROFILE_DIR");
		if (string.IsNullOrEmpty(profileDir))
		{
			profileDir = "profile";
		}
		Application.persistentDataPath = Path.GetFullPath(profileDir);
		bool saved = File.Exists(Path.Combine(Application.persistentDataPath, SaveGameManager.FILE + ".dat"));

		// The first scene.
		new GameObject("EventManager").AddComponent<EventManager>();
		new GameObject("SaveGameManager").AddComponent<SaveGameManager>();
		new GameObject("CurrencyManager").AddComponent<CurrencyManager>();
		new GameObject("Startup").AddComponent<Startup>();

		int frames = 0;
		while (SceneManager.GetActiveScene().name != "Menu" && frames < MaxFrames)
		{
			EngineLoop.Step(FrameSeconds);
			frames++;
		}

		PlayerStats stats = PlayerStats.instance;
		Console.WriteLine("Profile: " + Application.persistentDataPath + (saved ? " (saved profile loaded)" : " (new profile)"));
		Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name + " after " + frames + " frames");
		if (!stats.isInitialized || SceneManager.GetActiveScene().name != "Menu")
		{
			Console.WriteLine("The Menu scene was not reached.");
			return 1;
		}
		Console.WriteLine("Level: " + stats.level);
		Console.WriteLine("Money: " + stats.currencyMoney + ", Gold: " + stats.currencyGold + ", Scrap: " + stats.currencyScrap
			+ ", Energy: " + stats.currencyEnergy + "/" + stats.maxEnergy + ", Experience: " + stats.currencyExperience);
		PlayerStats.PlayerEquipment weapon = stats.equippedWeapon;
		Console.WriteLine("Equipped weapon: " + weapon.item.ident + (weapon.skin != null ? " (" + weapon.skin.ident + ")" : ""));
		return 0;
	}
}
