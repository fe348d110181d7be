/*
 * Checks the game's data assets and item rules against the code that reads them. Three tests build
 * a fresh profile with NewProfile. It resets the engine loop, points persistent storage at a new
 * temporary folder, creates the manager objects and steps frames until PlayerStats reports it is
 * initialized. Their assertions then read the PlayerStats and CurrencyManager singletons that this
 * set-up filled. The text test scans the source folder beside the tests folder for GetTextValue
 * keys, and also collects every localized string the inventory assets produce. The blueprint,
 * stats and crate tests work on items picked from InventoryData's lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The data assets of src/Resources reached through the game's own lookups, the English texts the
/// code and the data ask for (job 28), and the item rules the armory, crates and rewards rest on
/// (PlayerItemData levels and blueprints, Blueprint.CollectReward, CrateLoot).
/// </summary>
public class DataTests
{
	/// <summary>
	/// A new profile loaded as the start-up object loads it, with the managers kept across scenes.
	/// </summary>
	static PlayerStats NewProfile()
	{
		EngineLoop.Reset();
		// Each profile gets its own new GUID folder under the temp path, so the ClearData and Load
		// below never meet a save file left by another test.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "data-tests", Guid.NewGuid().ToString("N"));
		// The managers exist before PlayerStats.instance is first reached, so clearing and loading
		// the profile find them in place.
		new GameObject("EventManager").AddComponent<EventManager>();
		new GameObject("SaveGameManager").AddComponent<SaveGameManager>();
		new GameObject("CurrencyManager").AddComponent<CurrencyManager>();
		PlayerStats.instance.ClearData();
		PlayerStats.instance.Load();
		// Loading may finish over later frames. Up to 30 steps of 1/30 s give it one second of
		// game time, and the assertion below fails if it still has not initialized.
		for (int i = 0; i < 30 && !PlayerStats.instance.isInitialized; i++)
		{
			EngineLoop.Step(1f / 30f);
		}
		Assert.True(PlayerStats.instance.isInitialized);
		return PlayerStats.instance;
	}

	/// <summary>
	/// A weapon the player does not own at the start: it needs blueprints at its first level.
	/// </summary>
	static WeaponData LockedWeapon()
	{
		// Takes the first weapon in list order whose first-level stats ask for blueprints. First
		// throws if no weapon does, which fails the calling test.
		return InventoryData.instance.weapons.First(w => w.GetDefaultStats().blueprints > 0);
	}

	/// <summary>
	/// Sums the blueprints asked for by every level from fromLevel through maxLevel, both ends
	/// included. For example, levels needing 10, 20 and 30 give 60. A fromLevel above maxLevel
	/// gives 0.
	/// </summary>
	static int TotalBlueprints(PlayerItemData item, int fromLevel)
	{
		int total = 0;
		for (int level = fromLevel; level <= item.maxLevel; level++)
		{
			total += item.GetStats(level).blueprints;
		}
		return total;
	}

	[Fact]
	public void InventoryReachesEveryListDefaultStageAndMission()
	{
		InventoryData inventory = InventoryData.instance;
		Assert.NotNull(inventory);

		// Every enum value must resolve to an asset, so an enum member added without its data
		// fails here.
		foreach (CurrencyData.Type type in Enum.GetValues(typeof(CurrencyData.Type))) Assert.NotNull(inventory.GetCurrencyByType(type));
		foreach (RarityData.Type type in Enum.GetValues(typeof(RarityData.Type))) Assert.NotNull(inventory.GetRarityByType(type));
		foreach (StatData.Type type in Enum.GetValues(typeof(StatData.Type))) Assert.NotNull(inventory.GetStatByType(type));
		foreach (CrateData.Type type in Enum.GetValues(typeof(CrateData.Type))) Assert.NotNull(inventory.GetCrateByType(type));
		foreach (VehicleData.Type type in Enum.GetValues(typeof(VehicleData.Type))) Assert.NotNull(inventory.GetVehicleByType(type));
		// The enemies the code spawns by name.
		Assert.NotNull(inventory.GetEnemyByType(Enemy.Type.SoldierPistol));
		Assert.NotNull(inventory.GetEnemyByType(Enemy.Type.SubmarineRocket));
		Assert.NotNull(inventory.GetEnemyByType(Enemy.Type.PlaneDoomsday));

		var defaults = new Dictionary<PlayerItemData.Type, PlayerItemData>
		{
			{ PlayerItemData.Type.Glasses, inventory.defaultGlasses }, { PlayerItemData.Type.Trunk, inventory.defaultTrunk },
			{ PlayerItemData.Type.Armor, inventory.defaultArmor }, { PlayerItemData.Type.Bandana, inventory.defaultBandana },
			{ PlayerItemData.Type.Legs, inventory.defaultLegs }, { PlayerItemData.Type.Boots, inventory.defaultBoots },
			{ PlayerItemData.Type.Weapon, inventory.defaultWeapon }, { PlayerItemData.Type.Grenade, inventory.defaultGrenade },
		};
		foreach (var entry in defaults)
		{
			// Each default item must be found again by its own ident, report the slot it was
			// listed under, and come first among that slot's items ordered by unlock level.
			Assert.Same(entry.Value, inventory.GetItemByIdent(entry.Value.ident));
			Assert.Equal(entry.Key, entry.Value.GetItemType());
			Assert.Same(entry.Value, inventory.GetPlayerItemsByTypeOrderedByUnlockLevel(entry.Key)[0]);
		}
		Assert.Contains(inventory.defaultHead, inventory.heads);
		Assert.True(inventory.weapons.Count >= 2);
		// The test expects GetWeaponsName(true) to list weapons and weapon power-ups together, one
		// name each.
		Assert.Equal(inventory.weapons.Count + inventory.weaponPowerUps.Count, inventory.GetWeaponsName(true).Length);

		// Ranges must be numbered 1 to Count with no gap: the range looked up at each level
		// reports that same level.
		for (int level = 1; level <= inventory.ranges.Count; level++)
		{
			Assert.Equal(level, inventory.GetRangeByLevel(level).level);
		}

		List<StageData> campaign = inventory.GetCampaignStagesInOrder();
		Assert.Equal(inventory.regions.Sum(r => r.stages.Count), campaign.Count);
		Assert.Same(campaign[0], inventory.GetRegionByOrder(1).GetStageByOrder(1));
		List<StageData> all = inventory.GetAllStages();
		// The count expects GetAllStages to add three stages for each special event to the
		// campaign stages.
		Assert.Equal(campaign.Count + 3 * inventory.specialEvents.Count, all.Count);
		var missionKinds = new HashSet<Type>();
		foreach (StageData stage in all)
		{
			// CheckErrors must return an empty string; any message it returns shows up in the
			// failed assertion.
			Assert.Equal(string.Empty, stage.CheckErrors());
			foreach (StageEnemyGroup group in stage.enemies.Concat(stage.randomEnemies))
			{
				Assert.NotNull(inventory.GetEnemyByType(group.type));
			}
			// A campaign stage carries three missions and a special-event stage one, so both kinds
			// feed the set of mission types.
			var missions = stage.IsCampaign()
				? new[] { stage.campaign.mission1, stage.campaign.mission2, stage.campaign.mission3 }
				: new[] { stage.specialEvent.mission };
			foreach (StageMission mission in missions)
			{
				missionKinds.Add(mission.data.mission.Type);
			}
			if (stage.IsSpecialEvent())
			{
				Assert.Contains(stage.specialEvent.specialEvent, inventory.specialEvents);
			}
		}
		// Each kind of mission is played somewhere.
		var allKinds = typeof(Mission).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Mission)) && !t.IsAbstract);
		// Both sides are sorted by name, so each concrete Mission subclass in the assembly must be
		// played by some stage, and no stage may use any other type.
		Assert.Equal(allKinds.OrderBy(t => t.Name), missionKinds.OrderBy(t => t.Name));
		Assert.Contains(all, s => s.generateRandomSquadrons);

		Assert.Contains(inventory.GetAvailableIAPs(), iap => iap.iapType == IAPData.Type.Pack);

		EnemyAffinityMatrixData matrix = EnemyAffinityMatrixData.instance;
		Assert.NotNull(matrix);
		// The matrix must hold one group per GroupType value, and Earth must always pair with
		// Earth.
		Assert.Equal(Enum.GetValues(typeof(Enemy.GroupType)).Length, matrix.GetEnemyGroups().Length);
		Assert.Equal(EnemyAffinityMatrixData.Affinity.Always, matrix.GetAffinity(Enemy.GroupType.Earth, Enemy.GroupType.Earth));
	}

	/// <summary>
	/// The folder of the game's own source files, beside this file's folder.
	/// </summary>
	static string SourceFolder([System.Runtime.CompilerServices.CallerFilePath] string thisFile = "")
	{
		// CallerFilePath is filled in at compile time with this source file's path. The two
		// GetDirectoryName calls climb from the file to its folder's parent, which must hold src
		// when the tests run.
		return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(thisFile)), "src");
	}

	/// <summary>
	/// The keys the code writes out: literals inside GetTextValue(...), and literals given to a
	/// variable that the file then passes to GetTextValue.
	/// </summary>
	static SortedSet<string> KeysNamedByTheCode()
	{
		var keys = new SortedSet<string>();
		// Captures the inside of a double-quoted literal that holds no quote or backslash; a
		// literal with an escape in it is not read.
		var literal = new Regex("\"([^\"\\\\]*)\"");
		foreach (string file in Directory.GetFiles(SourceFolder(), "*.cs", SearchOption.AllDirectories))
		{
			string code = File.ReadAllText(file);
			var variables = new HashSet<string>();
			foreach (Match call in Regex.Matches(code, @"GetTextValue\(\s*"))
			{
				// Walks forward from just after the opening parenthesis, counting nested
				// parentheses. For GetTextValue("A" + f(x)), the inner ( raises depth to 2 and its
				// ) lowers it back to 1. The loop stops with i one past the closing parenthesis,
				// so the argument runs from start to i - 1.
				int depth = 1, i = call.Index + call.Length, start = i;
				for (; i < code.Length && depth > 0; i++)
				{
					if (code[i] == '(') depth++;
					else if (code[i] == ')') depth--;
				}
				string argument = code.Substring(start, i - 1 - start);
				foreach (Match m in literal.Matches(argument)) keys.Add(m.Groups[1].Value);
				// An argument that is a single identifier is remembered, so that its assignments
				// in the same file can be searched for literals next.
				if (Regex.IsMatch(argument, @"^\s*\w+\s*$")) variables.Add(argument.Trim());
			}
			foreach (string variable in variables)
			{
				// The pattern takes `name =` but not `name ==`, up to the next semicolon, and
				// every literal in that statement becomes a key. The name comes from a \w+ match,
				// so it needs no regex escaping.
				foreach (Match assignment in Regex.Matches(code, @"\b" + variable + @"\s*=[^=;][^;]*;"))
				{
					foreach (Match m in literal.Matches(assignment.Value)) keys.Add(m.Groups[1].Value);
				}
			}
		}
		// A prefix the code completes with a value is not a key by itself; those are read below.
		keys.ExceptWith(new[] { "ItemType", "FireAction" });
		return keys;
	}

	[Fact]
	public void EveryTextTheCodeAndTheDataAskForIsInEnglish()
	{
		var language = SmartLocalization.LanguageManager.Instance;
		SortedSet<string> codeKeys = KeysNamedByTheCode();
		// A key known to be used must turn up, so a scan that finds nothing fails instead of
		// passing with no keys to check.
		Assert.Contains("StageEasy", codeKeys);
		// Every key found in the code must give a non-empty text from the language manager.
		Assert.DoesNotContain(codeKeys, key => string.IsNullOrEmpty(language.GetTextValue(key)));

		InventoryData inventory = InventoryData.instance;
		var texts = new List<string>();
		foreach (PlayerItemData.Type type in Enum.GetValues(typeof(PlayerItemData.Type))) texts.Add(PlayerItemData.GetItemTypeLocalizedName(type));
		var items = inventory.GetAllPlayerItems().Concat(inventory.heads).Concat(inventory.weaponPowerUps).ToList();
		texts.AddRange(items.Select(i => i.GetLocalizedName()));
		// The skills of every item are checked too, through each skill's data.
		texts.AddRange(items.SelectMany(i => i.skills).Select(s => s.data.GetLocalizedName()));
		texts.AddRange(inventory.weapons.Concat(inventory.weaponPowerUps).SelectMany(w => new[] { w.GetFireActionLocalizedName(), w.ammo.GetLocalizedName() }));
		texts.AddRange(inventory.currencies.Select(c => c.GetLocalizedName()));
		texts.AddRange(inventory.rarities.Select(r => r.GetLocalizedName()));
		texts.AddRange(inventory.stats.SelectMany(s => new[] { s.GetLocalizedName(), s.GetLocalizedDescription() }));
		texts.AddRange(inventory.vehicles.SelectMany(v => new[] { v.GetLocalizedName(), v.GetLocalizedDescription() }));
		texts.AddRange(inventory.enemies.Select(e => e.GetLocalizedName()));
		texts.AddRange(inventory.ranges.Select(r => r.GetLocalizedName()));
		texts.AddRange(inventory.crates.Select(c => c.GetLocalizedName()));
		texts.AddRange(inventory.iaps.Select(i => i.GetLocalizedName()));
		texts.AddRange(inventory.regions.Select(r => r.GetLongLocalizedName()));
		texts.AddRange(inventory.specialEvents.Select(e => e.GetLocalizedName()));
		texts.AddRange(inventory.specialEvents.SelectMany(e => e.restrictions).Select(r => r.GetLocalizedDescription()));
		foreach (StageData stage in inventory.GetAllStages())
		{
			texts.Add(stage.GetLocalizedName());
			var missions = stage.IsCampaign()
				? new[] { stage.campaign.mission1, stage.campaign.mission2, stage.campaign.mission3 }
				: new[] { stage.specialEvent.mission };
			// Mission texts are built with the stage's own arguments, the way a stage shows them.
			texts.AddRange(missions.Select(m => m.data.GetText(m.arg1, m.arg2)));
		}
		// Rejects empty texts, any text that still holds a '{', and any with leading or trailing
		// whitespace.
		Assert.DoesNotContain(texts, t => string.IsNullOrEmpty(t) || t.Contains("{") || t.Trim() != t);
	}

	[Fact]
	public void BlueprintsUnlockAndUpgradeUpToMaxLevelThenBecomeScraps()
	{
		NewProfile();
		WeaponData weapon = LockedWeapon();
		PlayerStats.PlayerItemProgress progress = weapon.GetProgress();
		Assert.True(progress.locked);
		// While the weapon is locked, its next upgrade is the unlock, priced at the first level's
		// blueprints.
		Assert.Equal(weapon.GetStats(weapon.minLevel).blueprints, weapon.GetRemainingBlueprintsForNextUpgrade());
		int forMax = TotalBlueprints(weapon, weapon.minLevel);
		Assert.Equal(forMax, weapon.GetRemainingBlueprintsForMaxUpgrade());

		Blueprint collectedEvent = null;
		EventManager.instance.onBlueprintRewardCollected.AddListener(b => collectedEvent = b);
		// Two more blueprints than all levels together need: forMax of them go to the item and the
		// 2 extra become scraps.
		Blueprint blueprint = Blueprint.CreatePlayerItemBlueprint(weapon, forMax + 2);
		blueprint.CollectReward();
		// A second CollectReward must change nothing; the blueprints and scrap checked below match
		// a single collection.
		blueprint.CollectReward();

		Assert.Same(blueprint, collectedEvent);
		Assert.True(blueprint.isRewardCollected);
		Assert.Equal(forMax, progress.blueprintsCollected);
		Assert.Equal(2, blueprint.GetScrapRewardCollected());
		// A new profile starts with no scrap, so the two spare blueprints give exactly 2.
		Assert.Equal(2, CurrencyManager.instance.GetCurrency(CurrencyData.Type.Scrap));
		Assert.Equal(0, weapon.GetRemainingBlueprintsForMaxUpgrade());
		Assert.True(progress.CanUpgrade());

		// Unlocking spends the first level's blueprints; the rest still count toward the next levels.
		progress.locked = false;
		progress.RemoveBlueprints(weapon.GetStats(weapon.minLevel).blueprints);
		Assert.Equal(progress.blueprintsCollected, TotalBlueprints(weapon, weapon.minLevel + 1));
		Assert.Equal(0, weapon.GetRemainingBlueprintsForNextUpgrade());

		// Blueprints forced to scraps leave the item as it is.
		Blueprint forced = Blueprint.CreatePlayerItemBlueprint(weapon, 3);
		// With forceCollectScaps set, all 3 go to scrap and none to the item: 2 + 3 = 5 scrap.
		forced.forceCollectScaps = true;
		int collected = progress.blueprintsCollected;
		forced.CollectReward();
		Assert.Equal(collected, progress.blueprintsCollected);
		Assert.Equal(5, CurrencyManager.instance.GetCurrency(CurrencyData.Type.Scrap));

		Blueprint gold = Blueprint.CreateCurrencyBlueprint(CurrencyData.Type.Gold, 7);
		int goldBefore = CurrencyManager.instance.GetCurrency(CurrencyData.Type.Gold);
		gold.CollectReward();
		// Collected twice, the gold is paid once, giving goldBefore + 7.
		gold.CollectReward();
		Assert.Equal(goldBefore + 7, CurrencyManager.instance.GetCurrency(CurrencyData.Type.Gold));
	}

	[Fact]
	public void StatsAndDpsFollowTheItemLevel()
	{
		NewProfile();
		InventoryData inventory = InventoryData.instance;
		WeaponData weapon = inventory.defaultWeapon;
		PlayerStats.PlayerItemProgress progress = weapon.GetProgress();
		Assert.False(progress.locked);
		// A new profile owns the default weapon unlocked at its minimum level. The next DPS and
		// the upgrade cost both read the level above it.
		Assert.Equal(weapon.minLevel, progress.level);
		Assert.Same(weapon.GetStats(weapon.minLevel), weapon.GetCurrentStats());
		Assert.Equal(weapon.GetDPS(weapon.minLevel), PlayerStats.instance.GetEquippedDPS());
		Assert.Equal(weapon.GetDPS(weapon.minLevel + 1), weapon.GetNextDPS());
		Assert.Equal(weapon.GetStats(weapon.minLevel + 1).blueprints, progress.GetUpgradeBlueprintsRequired());

		// Setting the level directly is enough for the current stats to follow. At maxLevel the
		// next DPS equals the max DPS, and both blueprint costs drop to 0.
		progress.level = weapon.maxLevel;
		Assert.Same(weapon.GetStats(weapon.maxLevel), weapon.GetCurrentStats());
		Assert.True(weapon.GetCurrentDPS() > weapon.GetDPS(weapon.minLevel));
		Assert.Equal(weapon.GetMaxDPS(), weapon.GetNextDPS());
		Assert.Equal(0, progress.GetUpgradeBlueprintsRequired());
		Assert.Equal(0, weapon.GetRemainingBlueprintsForMaxUpgrade());

		// The equipment's stats add up the current level of each equipped item.
		int health = PlayerStats.instance.GetAllEquippedItems().Sum(e => e.item.GetCurrentStats().health.value);
		Assert.Equal(health, PlayerStats.instance.GetEquippedStats().health.value);

		// Items the profile does not keep stay at their first level.
		WeaponPowerUpData powerUp = inventory.weaponPowerUps[0];
		Assert.Same(powerUp.GetDefaultStats(), powerUp.GetCurrentStats());
	}

	[Fact]
	public void CrateLootRollsItemsOfTheCrateRarities()
	{
		PlayerStats stats = NewProfile();
		CrateData crate = InventoryData.instance.GetCrateByType(CrateData.Type.Classic);
		// The highest rank reaches every item's unlock level, so only rarity limits the list.
		stats.level = InventoryData.instance.ranges.Count;
		CrateLoot loot = new CrateLoot(crate);
		List<PlayerItemData> available = loot.GetAvailableItemList();
		Assert.NotEmpty(available);
		Assert.All(available, item => Assert.InRange(item.rarity, crate.minRarityLoot, crate.maxRarityLoot));

		// With repeats off, as many rolls as there are available items must give every item once.
		loot.allowRepeatedItems = false;
		var rolled = new List<PlayerItemData>();
		for (int i = 0; i < available.Count; i++)
		{
			Blueprint blueprint = loot.lootBlueprint(crate.minRarityLoot);
			Assert.Equal(Blueprint.Type.PlayerItem, blueprint.blueprintType);
			rolled.Add(blueprint.playerItem);
		}
		Assert.Equal(available.Count, rolled.Distinct().Count());

		// A fresh CrateLoot, so the rolls above do not shape the guaranteed roll.
		Blueprint guaranteed = new CrateLoot(crate).lootBlueprint(crate.rarityGuaranteed);
		Assert.True(guaranteed.playerItem.rarity >= crate.rarityGuaranteed);

		// Below an item's unlock level the crate does not offer it.
		stats.level = 1;
		Assert.DoesNotContain(new CrateLoot(crate).GetAvailableItemList(), item => item.playerLevelToUnlock > 1);
	}
}
