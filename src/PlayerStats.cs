/*
 * Keeps the whole player save state in one lazily created instance: level, currencies, equipped
 * gear, per-item upgrade progress, campaign stage progress, black market offers, video crate
 * counters and named date triggers. Load asks SaveGameManager for the saved JSON, and the OnLoad
 * callback overwrites the serialized fields. It then rebuilds the lookup dictionaries from the
 * JSON arrays, fills in defaults for anything missing against InventoryData, and precomputes the
 * stat ranges before setting isInitialized. Save goes the other way: it copies the dictionaries
 * back into the arrays and writes JSON through SaveGameManager. The black market and crate-opening
 * counters reset daily at a fixed local hour, using date triggers that are stored with the rest of
 * the state.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using DG.Tweening;

[System.Serializable]
public class PlayerStats
{
    #region Static Methods

    /// <summary>
    /// JsonUtility does not serialize static fields, so these four lists and the flag last only for
    /// the session and are not written by Save.
    /// </summary>
    public static List<PendingReward> misteryPendingRewards = new List<PendingReward>();
    public static List<CrateData.Type> pendingUnlockCrates = new List<CrateData.Type>();
    public static List<SpecialEventData> pendingUnlockSpecialEvents = new List<SpecialEventData>();
    public static bool pendingNewWarehouseItems = false;

	/// <summary>
	/// Created on first access to instance and set back to null by ClearData, so the next access
	/// builds a blank object that needs Load again.
	/// </summary>
	private static PlayerStats _instance = null;

    #endregion

    #region JSON classes

    /// <summary>
    /// Saved form of one equipment slot: only idents are stored, and PlayerEquipment resolves them
    /// against InventoryData when the slot is read.
    /// </summary>
    [System.Serializable]
    public class PlayerEquipmentSerializable
    {
        public string itemIdent;
        public string skinIdent;

        public PlayerEquipmentSerializable() { }

        public PlayerEquipmentSerializable(string itemIdent, string skinIdent)
        {
            this.itemIdent = itemIdent;
            this.skinIdent = skinIdent;
        }
    }

    /// <summary>
    /// Resolved form of a slot, holding item and skin references; it is rebuilt from the saved
    /// idents on every read of an equipped* property.
    /// </summary>
    [System.Serializable]
    public class PlayerEquipment
    {
        public PlayerItemData item;
        public PlayerItemData.PlayerItemSkin skin;

        public PlayerEquipment() 
        {
            this.item = null;
            this.skin = null;
        }

        public PlayerEquipment(PlayerItemData item, PlayerItemData.PlayerItemSkin skin)
        {
            this.item = item;
            this.skin = skin;
        }

        /// <summary>
        /// A null item ident, or an ident InventoryData does not know, leaves both item and skin
        /// null; the skin is only looked up once the item is found.
        /// </summary>
        public PlayerEquipment(PlayerEquipmentSerializable pes)
        {
            PlayerItemData item = null;
            PlayerItemData.PlayerItemSkin skin = null;
            if (pes.itemIdent != null)
            {
                item = InventoryData.instance.GetItemByIdent(pes.itemIdent);
                if (item != null && pes.skinIdent != null)
                {
                    skin = item.GetSkinByIdent(pes.skinIdent, false);
                }
            }
            this.item = item;
            this.skin = skin;
        }

        /// <summary>
        /// Either reference may be null, and that becomes a null ident, which the constructor above
        /// reads back as null again.
        /// </summary>
        public PlayerEquipmentSerializable GetSerializable()
        {
            string itemIdent = (item != null) ? item.ident : null;
            string skinIdent = (skin != null) ? skin.ident : null;
            return new PlayerEquipmentSerializable(itemIdent, skinIdent);
        }
    }

    /// <summary>
    /// Upgrade state of one item, keyed by itemIdent in _itemsProgress; locked items report their
    /// unlock cost in blueprints as the upgrade requirement.
    /// </summary>
    [System.Serializable]
    public class PlayerItemProgress
    { 
        /// <summary>
        /// This field is private and has no SerializeField, so JsonUtility drops it; after loading,
        /// FindItem must rebind it from itemIdent.
        /// </summary>
        private PlayerItemData _item;
        public string itemIdent;
        public bool locked = true;
        public int level = 1;
        public bool isNew;
        public int blueprintsCollected;

        public PlayerItemProgress()
        {
        }

        /// <summary>
        /// The setter also copies the item's ident, so assigning item is enough to make the
        /// progress saveable and findable again after a reload.
        /// </summary>
        public PlayerItemData item
        {
            get
            {
                return _item;
            }
            set
            {
                _item = value;
                this.itemIdent = item.ident;
            }
        }

        /// <summary>
        /// Locked items need the blueprints of their min level to unlock. At max level the
        /// requirement is 0, and otherwise it is the next level's cost: for example, level 2 of 5
        /// returns the blueprints of level 3.
        /// </summary>
        public int GetUpgradeBlueprintsRequired()
        {
            if (locked) return item.GetStats(item.minLevel).blueprints;
            if (level >= item.maxLevel) return 0;
            return item.GetStats(level + 1).blueprints;
        }

        /// <summary>
        /// A requirement of 0 means max level, so a fully upgraded item never counts as
        /// upgradeable, whatever it has collected.
        /// </summary>
        public bool CanUpgrade()
        {
            int numBlueprintsRequired = GetUpgradeBlueprintsRequired();
            return (numBlueprintsRequired > 0) && (blueprintsCollected >= numBlueprintsRequired);
        }

        /// <summary>
        /// Called by OnLoad for each saved entry; a false result drops the entry, so progress for
        /// items no longer in InventoryData is discarded.
        /// </summary>
        public bool FindItem()
        {
            if (itemIdent != null)
            {
                _item = InventoryData.instance.GetItemByIdent(itemIdent);
                return (_item != null);
            }
            return false;
        }

        /// <summary>
        /// The upper bound is what is held now plus what the item still needs to reach max. For
        /// example, holding 3 with 4 still needed and adding 10 gives Clamp(13, 0, 7) = 7, and the
        /// excess is lost.
        /// </summary>
        public void AddBlueprints(int quantity)
        {
            if (quantity <= 0) return;
            blueprintsCollected = Mathf.Clamp(blueprintsCollected + quantity, 0, blueprintsCollected + item.GetRemainingBlueprintsForMaxUpgrade());
        }

        /// <summary>
        /// The result cannot go below 0: removing 5 from 3 gives 0.
        /// </summary>
        public void RemoveBlueprints(int quantity)
        {
            if (quantity <= 0) return;
            blueprintsCollected = Mathf.Clamp(blueprintsCollected - quantity, 0, blueprintsCollected + item.GetRemainingBlueprintsForMaxUpgrade());
        }
    }

    /// <summary>
    /// A reward waiting to be claimed; only the fields that match type are meaningful, itemIdent
    /// for Blueprint and currencyType for Currency.
    /// </summary>
    [System.Serializable]
    public class PendingReward
    {
        public enum Type
        {
            Blueprint = 0,
            Currency
        }

        public Type type;
        public string itemIdent;
        public CurrencyData.Type currencyType;
        public int quantity = 1;
    
        public PendingReward()
        {
        }

        /// <summary>
        /// The factory methods set only the fields for their type and leave the others at their
        /// defaults.
        /// </summary>
        public static PendingReward CreateBlueprintReward(string itemIdent, int quantity = 1)
        {
            return new PendingReward() { type = Type.Blueprint, itemIdent = itemIdent, quantity = quantity };
        }

        public static PendingReward CreateCurrencyReward(CurrencyData.Type currencyType, int quantity)
        {
            return new PendingReward() { type = Type.Currency, currencyType = currencyType, quantity = quantity };
        }

        public static PendingReward CreateMoneyReward(int quantity)
        {
            return CreateCurrencyReward(CurrencyData.Type.Money, quantity);
        }

        public static PendingReward CreateGoldReward(int quantity)
        {
            return CreateCurrencyReward(CurrencyData.Type.Gold, quantity);
        }

        public static PendingReward CreateEnergyReward(int quantity)
        {
            return CreateCurrencyReward(CurrencyData.Type.Energy, quantity);
        }

        public static PendingReward CreateExperienceReward(int quantity)
        {
            return CreateCurrencyReward(CurrencyData.Type.Experience, quantity);
        }
    }

    /// <summary>
    /// Campaign progress for one stage, stored under the key from GetStageCampaignIdent(region,
    /// stage). Other methods treat mission1Completed as "stage completed".
    /// </summary>
    [System.Serializable]
    public class StageCampaignProgress
    {
        public int region;
        public int stage;
        public bool mission1Completed;
        public bool mission2Completed;
        public bool mission3Completed;

        public StageCampaignProgress()
        {

        }
    }
        
    /// <summary>
    /// Progress entry with an ident and the last stage number completed; no method shown here reads
    /// or writes it.
    /// </summary>
    [System.Serializable]
    public class StageSpecialEventProgress
    {
        public string ident;
        public int lastStageCompleted;

        public StageSpecialEventProgress()
        {

        }
    }

    /// <summary>
    /// One of the black market offers built by RefreshBlackMarketBlueprints; sold is set true up
    /// front when the item had no blueprints left to offer.
    /// </summary>
    [System.Serializable]
    public class BlackMarketBlueprint
    {
        public string itemIdent;
        public bool sold;
        public int numBlueprints = 1;

        public BlackMarketBlueprint() { }
    }

    /// <summary>
    /// Count of video crate openings for one crate type; it is reset to zero once a day by
    /// CheckResetCrateOpenings.
    /// </summary>
    [System.Serializable]
    public class CrateOpening
    {
        public CrateData.Type crateType;
        public int openings;

        public CrateOpening() { }
    }

    /// <summary>
    /// Named point in time stored as text so JsonUtility can save it; date holds DateTime.ToString
    /// output and is read back with DateTime.TryParse.
    /// </summary>
    [System.Serializable]
    public class DateTrigger
    {
        public string key = string.Empty;
        public string date = string.Empty;

        public DateTrigger() { }
        public DateTrigger(string key, string date) { this.key = key; this.date = date; }
    }

    #endregion

    #region Public Members
    public int level = 1;
    public int maxEnergy = 10;

    public List<PendingReward> pendingRewards = new List<PendingReward>();
    public List<PendingReward> safeMisteryPendingRewards = new List<PendingReward>();
    public List<BlackMarketBlueprint> blackMarketBlueprints = new List<BlackMarketBlueprint>();

    /// <summary>
    /// Saved slots for the eight equipment types; code should go through the matching equipped*
    /// properties, which convert to and from PlayerEquipment.
    /// </summary>
    public PlayerEquipmentSerializable _equippedWeapon, _equippedBandana, _equippedGlasses, _equippedTrunk, _equippedArmor, _equippedLegs, _equippedBoots, _equippedGrenade;

	/// <summary>
	/// OnLoad appends Application.version whenever it is not in the list yet, so each installed
	/// version is recorded once.
	/// </summary>
	public List<string> installedVersions = new List<string>();

    /// <summary>
    /// Defaults to -1; nothing in this class sets or reads it.
    /// </summary>
    public int pendingUnlockRegion = -1;

    public List<string> purchasedIAPs = new List<string>();

    #endregion

    #region Private Members

    /// <summary>
    /// Built in OnLoad across all items: the lowest value of each stat type at any item's min
    /// level. _maxStats holds the highest at max level. Entries are references to the items' own
    /// stat values.
    /// </summary>
    private Dictionary<StatData.Type, PlayerItemData.PlayerItemStatValue> _minStats = new Dictionary<StatData.Type, PlayerItemData.PlayerItemStatValue>();
    private Dictionary<StatData.Type, PlayerItemData.PlayerItemStatValue> _maxStats = new Dictionary<StatData.Type, PlayerItemData.PlayerItemStatValue>();

    /// <summary>
    /// Same ranges split by item type, so the totals below can add one best or worst piece per
    /// equipment slot.
    /// </summary>
    private Dictionary<PlayerItemData.Type, Dictionary<StatData.Type, PlayerItemData.PlayerItemStatValue>> _minStatsByItemType = new Dictionary<PlayerItemData.Type, Dictionary<StatData.Type, PlayerItemData.PlayerItemStatValue>>();
    private Dictionary<PlayerItemData.Type, Dictionary<StatData.Type, PlayerItemData.PlayerItemStatValue>> _maxStatsByItemType = new Dictionary<PlayerItemData.Type, Dictionary<StatData.Type, PlayerItemData.PlayerItemStatValue>>();

    /// <summary>
    /// Keyed by item ident. OnLoad ensures every item in InventoryData has an entry, which
    /// GetItemProgress relies on, since it indexes without checking.
    /// </summary>
    private Dictionary<string, PlayerItemProgress> _itemsProgress = new Dictionary<string, PlayerItemProgress>();
    /// <summary>
    /// Keyed by strings like "stage1-2"; OnLoad adds an entry for every campaign stage in
    /// InventoryData, which GetStageCampaignProgress relies on.
    /// </summary>
    private Dictionary<string, StageCampaignProgress> _stagesCampaignProgress = new Dictionary<string, StageCampaignProgress>();

    /// <summary>
    /// Keyed by trigger name; this is the working copy, and it is written to
    /// _json_dateTriggersArray only when Save is called.
    /// </summary>
    private Dictionary<string, DateTrigger> _dateTriggers = new Dictionary<string, DateTrigger>();
    
    private const string _keyTimeTriggerRefreshBlackMarket = "RefreshBlackMarket";
    private const string _keyTimeTriggerResetCrateOpening = "ResetCrateOpening";

    /// <summary>
    /// Both daily resets fall due at 19:00 local time; see SetTriggerForNextHourDayDate.
    /// </summary>
    private const int hourRefreshBlackMarket = 19;
    private const int hourResetCrateOpening = 19;

    /// <summary>
    /// False from the start of Load until OnLoad has finished. Load is asynchronous through a
    /// callback, so callers can poll isInitialized.
    /// </summary>
    private bool _isInitialized = false;

    /// <summary>
    /// These arrays are only the serialized mirror of the dictionaries; Save fills them and OnLoad
    /// reads them, and they are stale in between.
    /// </summary>
    [SerializeField]
    public PlayerItemProgress[] _json_itemsProgressArray;
    [SerializeField]
    public StageCampaignProgress[] _json_stagesProgressArray;
    [SerializeField]
    public DateTrigger[] _json_dateTriggersArray;
    [SerializeField]
    public int currencyExperience, currencyExperienceAccum, currencyGold, currencyGoldAccum, currencyMoney, currencyMoneyAccum, currencyEnergy, currencyScrap, currencyScrapAccum;

    /// <summary>
    /// Serialized list of per-crate-type counters; entries are added on demand by
    /// GetOrCreateVideoCrateOpening.
    /// </summary>
    [SerializeField]
    public List<CrateOpening> videoCrateOpening = new List<CrateOpening>();

    [SerializeField]
    public bool gameReviewed;

    [SerializeField]
    public int numReviewsShown;

    [SerializeField]
    public int videosViewed;

    /// <summary>
    /// In a multiple declaration the initializer applies only to the last name, so
    /// showScrapsTutorial starts true and the other three flags start false.
    /// </summary>
    [SerializeField]
    public bool showWarehouseTutorial, showPremiumCrateTutorial, showBlackMarketTutorial, showScrapsTutorial = true;

    #endregion

    /// <summary>
    /// Each get builds a new PlayerEquipment from the saved idents, so changing the returned object
    /// has no effect until it is assigned back through the setter.
    /// </summary>
    public PlayerEquipment equippedWeapon { get { return new PlayerEquipment(_equippedWeapon); } set { _equippedWeapon = value.GetSerializable(); } }
    public PlayerEquipment equippedBandana { get { return new PlayerEquipment(_equippedBandana); } set { _equippedBandana = value.GetSerializable(); } }
    public PlayerEquipment equippedGlasses { get { return new PlayerEquipment(_equippedGlasses); } set { _equippedGlasses = value.GetSerializable(); } }
    public PlayerEquipment equippedTrunk { get { return new PlayerEquipment(_equippedTrunk); } set { _equippedTrunk = value.GetSerializable(); } }
    public PlayerEquipment equippedArmor { get { return new PlayerEquipment(_equippedArmor); } set { _equippedArmor = value.GetSerializable(); } }
    public PlayerEquipment equippedLegs { get { return new PlayerEquipment(_equippedLegs); } set { _equippedLegs = value.GetSerializable(); } }
    public PlayerEquipment equippedBoots { get { return new PlayerEquipment(_equippedBoots); } set { _equippedBoots = value.GetSerializable(); } }
    public PlayerEquipment equippedGrenade { get { return new PlayerEquipment(_equippedGrenade); } set { _equippedGrenade = value.GetSerializable(); } }

    /// <summary>
    /// Read-only view of _isInitialized, which OnLoad sets as its last step.
    /// </summary>
    public bool isInitialized { get { return _isInitialized; } }

    /// <summary>
    /// Lazy singleton. Creating the instance does not load anything; Load must be called before
    /// item or stage progress is read.
    /// </summary>
    public static PlayerStats instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PlayerStats();
			}
			
			return _instance;
		}
	}

    /// <summary>
    /// Fills a separate object from JSON without running OnLoad, so only the serialized fields are
    /// set and the progress dictionaries stay empty.
    /// </summary>
    public static PlayerStats CreateTempPlayerStats(string clearJSON)
    {
        PlayerStats tempStats = new PlayerStats();
        JsonUtility.FromJsonOverwrite(clearJSON, tempStats);
        return tempStats;
    }

    /// <summary>
    /// The flag goes false before the request, so code that checks isInitialized waits until OnLoad
    /// has run for this load.
    /// </summary>
    public void Load()
    {
        _isInitialized = false;

        SaveGameManager.instance.Load(OnLoad);
    }

	/// <summary>
	/// Callback for SaveGameManager.Load. Each step below fills gaps that old or missing saves
	/// leave, so that later lookups by ident or stage key can index the dictionaries directly.
	/// </summary>
	private void OnLoad(string clearJSON)
	{
		// An empty string means no save exists; a new player then starts with full energy and
		// every other field at its default.
		if (clearJSON.Length > 0)
		{
			JsonUtility.FromJsonOverwrite(clearJSON, this);
		}
		else
		{
			currencyEnergy = maxEnergy;
		}

        // Entries whose ident no longer resolves are skipped, so progress for items removed from
        // InventoryData disappears at the next Save.
        _itemsProgress.Clear();
        if (_json_itemsProgressArray != null)
        {
            for (int i = 0; i < _json_itemsProgressArray.Length; i++)
            {
                var itemProgress = _json_itemsProgressArray[i];
                if (itemProgress.FindItem())
                {
                    _itemsProgress[itemProgress.itemIdent] = itemProgress;
                }
            }
        }

        // The key comes from the region and stage stored in each entry, matching the keys built
        // from InventoryData further below.
        _stagesCampaignProgress.Clear();
        if (_json_stagesProgressArray != null)
        {
            for (int i = 0; i < _json_stagesProgressArray.Length; i++)
            {
                var stageProgress = _json_stagesProgressArray[i];
                _stagesCampaignProgress[GetStageCampaignIdent(stageProgress.region, stageProgress.stage)] = stageProgress;
            }
        }
            
        // When two saved triggers share a key, the later one in the array replaces the earlier
        // one.
        _dateTriggers.Clear();
        if (_json_dateTriggersArray != null)
        {
            for (int i = 0; i < _json_dateTriggersArray.Length; i++)
            {
                var dateTrigger = _json_dateTriggersArray[i];
                _dateTriggers[dateTrigger.key] = dateTrigger;
            }
        }
        
		// Records the running version in the serialized list, adding it only if it is not there
		// already.
		if (!installedVersions.Contains(Application.version))
		{
			installedVersions.Add(Application.version);
		}

        InventoryData inventoryData = InventoryData.instance;

        // A slot that is missing, or whose item ident InventoryData no longer knows, falls back to
        // that type's default item with its default skin; the same rule repeats for all eight
        // slots.
        if (_equippedWeapon == null || inventoryData.GetItemByIdent(_equippedWeapon.itemIdent) == null)
        {
            equippedWeapon = new PlayerEquipment(inventoryData.defaultWeapon, inventoryData.defaultWeapon.GetDefaultSkin());
        }
        if (_equippedBandana == null || inventoryData.GetItemByIdent(_equippedBandana.itemIdent) == null)
        {
            equippedBandana = new PlayerEquipment(inventoryData.defaultBandana, inventoryData.defaultBandana.GetDefaultSkin());
        }
        if (_equippedGlasses == null || inventoryData.GetItemByIdent(_equippedGlasses.itemIdent) == null)
        {
            equippedGlasses = new PlayerEquipment(inventoryData.defaultGlasses, inventoryData.defaultGlasses.GetDefaultSkin());
        }
        if (_equippedTrunk == null || inventoryData.GetItemByIdent(_equippedTrunk.itemIdent) == null)
        {
            equippedTrunk = new PlayerEquipment(inventoryData.defaultTrunk, inventoryData.defaultTrunk.GetDefaultSkin());
        }
        if (_equippedArmor == null || inventoryData.GetItemByIdent(_equippedArmor.itemIdent) == null)
        {
            equippedArmor = new PlayerEquipment(inventoryData.defaultArmor, inventoryData.defaultArmor.GetDefaultSkin());
        }
        if (_equippedLegs == null || inventoryData.GetItemByIdent(_equippedLegs.itemIdent) == null)
        {
            equippedLegs = new PlayerEquipment(inventoryData.defaultLegs, inventoryData.defaultLegs.GetDefaultSkin());
        }
        if (_equippedBoots == null || inventoryData.GetItemByIdent(_equippedBoots.itemIdent) == null)
        {
            equippedBoots = new PlayerEquipment(inventoryData.defaultBoots, inventoryData.defaultBoots.GetDefaultSkin());
        }
        if (_equippedGrenade == null || inventoryData.GetItemByIdent(_equippedGrenade.itemIdent) == null)
        {
            equippedGrenade = new PlayerEquipment(inventoryData.defaultGrenade, inventoryData.defaultGrenade.GetDefaultSkin());
        }

        // First pass over every item in InventoryData: it creates missing progress entries and
        // updates the min/max stat tables.
        List<PlayerItemData> allItems = InventoryData.instance.GetAllPlayerItems();
        for (int i = 0, count = allItems.Count; i < count; i++)
        {
            PlayerItemData item = allItems[i];

            // New entries start at min level with no blueprints, and locked only when reaching
            // that min level costs blueprints.
            if (!_itemsProgress.ContainsKey(item.ident))
            {
                PlayerItemProgress itemProgress = new PlayerItemProgress();
                itemProgress.item = item;
                itemProgress.locked = item.GetStats(item.minLevel).blueprints > 0;
                itemProgress.isNew = false;
                itemProgress.level = item.minLevel;
                itemProgress.blueprintsCollected = 0;
                _itemsProgress.Add(item.ident, itemProgress);
            }
            else
            {
                PlayerItemProgress itemProgress = _itemsProgress[item.ident];
                // Existing saves are unlocked when the item's min-level blueprint cost is now 0,
                // keeping the same rule as for new entries.
                if (itemProgress.locked && (item.GetStats(item.minLevel).blueprints == 0))
                {
                    itemProgress.locked = false;
                }
            }

            // Items with no level data are skipped, because GetStats(minLevel) is only valid when
            // levels exist.
            if (item.GetNumLevels() > 0)
            {
                PlayerItemData.PlayerItemLevelStats minStats = item.GetStats(item.minLevel);
                for (int j = 0; j < minStats.stats.Length; j++)
                {
                    PlayerItemData.PlayerItemStatValue statValue = minStats.stats[j];
                    // Keeps the smaller value. For example, if one weapon's min-level damage is 5
                    // and a later one's is 3, the entry switches to the 3.
                    PlayerItemData.PlayerItemStatValue existingStatValue = GetMinStatValueByType(statValue.statType);
                    if (existingStatValue == null || (statValue.value < existingStatValue.value))
                    {
                        _minStats[statValue.statType] = statValue;
                    }
                    if (!_minStatsByItemType.ContainsKey(item.GetItemType()))
                    {
                        _minStatsByItemType[item.GetItemType()] = new Dictionary<StatData.Type, PlayerItemData.PlayerItemStatValue>();
                    }
                    PlayerItemData.PlayerItemStatValue existingStatValueByItem = GetMinStatValueByTypeAndItem(statValue.statType, item.GetItemType());
                    if (existingStatValueByItem == null || (statValue.value < existingStatValueByItem.value))
                    {
                        _minStatsByItemType[item.GetItemType()][statValue.statType] = statValue;
                    }
                }

                // Mirror of the loop above at max level: it keeps the larger value of each stat,
                // overall and per item type.
                PlayerItemData.PlayerItemLevelStats maxStats = item.GetStats(item.maxLevel);
                for (int j = 0; j < maxStats.stats.Length; j++)
                {
                    PlayerItemData.PlayerItemStatValue statValue = maxStats.stats[j];
                    PlayerItemData.PlayerItemStatValue existingStatValue = GetMaxStatValueByType(statValue.statType);
                    if (existingStatValue == null || (statValue.value > existingStatValue.value))
                    {
                        _maxStats[statValue.statType] = statValue;
                    }
                    if (!_maxStatsByItemType.ContainsKey(item.GetItemType()))
                    {
                        _maxStatsByItemType[item.GetItemType()] = new Dictionary<StatData.Type, PlayerItemData.PlayerItemStatValue>();
                    }
                    PlayerItemData.PlayerItemStatValue existingStatValueByItem = GetMaxStatValueByTypeAndItem(statValue.statType, item.GetItemType());
                    if (existingStatValueByItem == null || (statValue.value > existingStatValueByItem.value))
                    {
                        _maxStatsByItemType[item.GetItemType()][statValue.statType] = statValue;
                    }
                }
            }
        }

        // The default items for these seven slots are always unlocked, whatever the saved progress
        // says, so the fallback gear from above can be equipped.
        _itemsProgress[inventoryData.defaultWeapon.ident].locked = false;
        _itemsProgress[inventoryData.defaultBandana.ident].locked = false;
        _itemsProgress[inventoryData.defaultGlasses.ident].locked = false;
        _itemsProgress[inventoryData.defaultTrunk.ident].locked = false;
        _itemsProgress[inventoryData.defaultArmor.ident].locked = false;
        _itemsProgress[inventoryData.defaultLegs.ident].locked = false;
        _itemsProgress[inventoryData.defaultBoots.ident].locked = false;

        // Adds blank progress for every campaign stage in InventoryData that the save does not
        // have, so later lookups by region and stage find an entry.
        var regions = InventoryData.instance.regions;
        for (int i = 0; i < regions.Count; i++)
        {
            var region = regions[i];
            for (int j = 0; j < region.stages.Count; j++)
            {
                var stage = region.stages[j];
                string ident = GetStageCampaignIdent(stage.campaign.region, stage.campaign.order);
                if (!_stagesCampaignProgress.ContainsKey(ident))
                {
                    StageCampaignProgress campaignProgress = new StageCampaignProgress();
                    campaignProgress.region = stage.campaign.region;
                    campaignProgress.stage = stage.campaign.order;
                    campaignProgress.mission1Completed = false;
                    campaignProgress.mission2Completed = false;
                    campaignProgress.mission3Completed = false;
                    _stagesCampaignProgress.Add(ident, campaignProgress);
                }
            }
        }

        // Black market blueprints
        if (!CheckBlackMarketBlueprintsRefresh())
        {
            // When no daily refresh was due, the saved offers are still rebuilt if there are not
            // exactly six of them or if any offered item is no longer in InventoryData.
            if (blackMarketBlueprints.Count != 6)
            {
                RefreshBlackMarketBlueprints();
            }
            else
            {
                bool allItemsFound = true;
                for (int i = 0; i < blackMarketBlueprints.Count; i++)
                {
                    BlackMarketBlueprint bmb = blackMarketBlueprints[i];
                    if (InventoryData.instance.GetItemByIdent(bmb.itemIdent) == null)
                    {
                        allItemsFound = false;
                        break;
                    }
                }
                if (!allItemsFound) RefreshBlackMarketBlueprints();
            }
        }

        // Video crates
        var cratesList = InventoryData.instance.crates;
        // Makes sure a counter exists for every crate type before the daily reset check runs.
        for (int i = 0; i < cratesList.Count; i++)
        {
            GetOrCreateVideoCrateOpening(cratesList[i].type);
        }
        // On the first load there is no trigger yet, which counts as due, so the counters reset
        // and the next 19:00 is scheduled.
        CheckResetCrateOpenings();

        // Set last, so isInitialized is true only once every dictionary and default above is in
        // place.
        _isInitialized = true;
	}

	
	/// <summary>
	/// Must run after OnLoad has filled the dictionaries; calling it on a fresh instance saves
	/// empty progress arrays.
	/// </summary>
	public void Save(bool saveRemote = false)
	{
        // JsonUtility cannot serialize dictionaries, so their values are copied into the
        // serialized arrays just before writing.
        _json_itemsProgressArray = new PlayerItemProgress[_itemsProgress.Count];
        _itemsProgress.Values.CopyTo(_json_itemsProgressArray, 0);

        _json_stagesProgressArray = new StageCampaignProgress[_stagesCampaignProgress.Count];
        _stagesCampaignProgress.Values.CopyTo(_json_stagesProgressArray, 0);

        _json_dateTriggersArray = new DateTrigger[_dateTriggers.Count];
        _dateTriggers.Values.CopyTo(_json_dateTriggersArray, 0);

        // Serializes every public and SerializeField field of this object, including the
        // currencies, the lists and the equipment slots.
        string clearJSON = JsonUtility.ToJson(this);
        SaveGameManager.instance.Save(clearJSON, true, saveRemote);
	}

    /// <summary>
    /// Deletes the stored save and drops the singleton; fields on references that callers still
    /// hold are not reset.
    /// </summary>
    public void ClearData()
	{
        SaveGameManager.instance.Delete();
        _instance = null;
	}

    /// <summary>
    /// True only while no weapon has been upgraded past its min level and the equipped weapon can
    /// afford and collect its next upgrade.
    /// </summary>
    public bool IsTutorialWeaponUpgradeAvailable()
    {
        List<WeaponData> weapons = InventoryData.instance.weapons;
        for (int i = 0; i < weapons.Count; i++)
        {
            WeaponData w = weapons[i];
            if (GetItemProgress(w.ident).level > w.minLevel)
            {
                return false;
            }
        }

        // The upgrade price comes from the stats of the current level, and the blueprint check
        // comes from CanUpgrade.
        PlayerItemProgress equippedWeaponProgress = GetItemProgress(equippedWeapon.item.ident);
        // Level upgrade
        CurrencyPrice price = equippedWeapon.item.GetStats(equippedWeaponProgress.level).upgradePrice;
        bool availableCurrency = CurrencyManager.instance.IsEnoughCurrencyAvailable(price.currency, price.quantity);
        return availableCurrency && equippedWeaponProgress.CanUpgrade();
    }

    /// <summary>
    /// True between finishing stage 1-1 and finishing stage 1-2, judged by mission1 of each.
    /// </summary>
    public bool IsTutorialCampaignAvailable()
    {
        PlayerStats.StageCampaignProgress scp11 = GetStageCampaignProgress(1, 1);
        PlayerStats.StageCampaignProgress scp12 = GetStageCampaignProgress(1, 2);
        return scp11.mission1Completed && !scp12.mission1Completed;
    }

    /// <summary>
    /// True while some weapon is still locked, or still needs blueprints it does not have; the
    /// first call that finds none turns the flag off for good, so every later call returns false.
    /// </summary>
    public bool isTutorialScrapsAvailable()
    {
        if (showScrapsTutorial)
        {
            List<PlayerItemData> items = InventoryData.instance.GetPlayerItemsByType(PlayerItemData.Type.Weapon);
            for (int i = 0; i < items.Count; i++)
            {
                PlayerItemData item = items[i];
                PlayerItemProgress itemProgress = item.GetProgress();
                if (itemProgress.locked || (itemProgress.GetUpgradeBlueprintsRequired() > 0 && !itemProgress.CanUpgrade()))
                {
                    return true;
                }
            }
        }
        showScrapsTutorial = false;

        return false;
    }

    /// <summary>
    /// Eight new PlayerEquipment objects, one per slot, each rebuilt from its saved idents.
    /// </summary>
    public List<PlayerEquipment> GetAllEquippedItems()
    {
        return new List<PlayerEquipment>(8) { equippedArmor, equippedBandana, equippedBoots, equippedGlasses, equippedLegs, equippedTrunk, equippedWeapon, equippedGrenade };
    }

    // May return null if this item is not equipped.
    public PlayerEquipment GetEquipmentByEquippedItem(PlayerItemData item)
    {
        List<PlayerEquipment> equippedItems = GetAllEquippedItems();
        for (int i = 0; i < equippedItems.Count; i++)
        {
            PlayerEquipment pe = equippedItems[i];
            // The item check is by reference, so item must be the same InventoryData instance that
            // the slot resolves to.
            if (pe.item == item)
            {
                return pe;
            }
        }
        return null;
    }

    /// <summary>
    /// True when any of the eight slots holds this item, whatever skin it has.
    /// </summary>
    public bool IsEquipped(PlayerItemData item)
    {
        return GetEquipmentByEquippedItem(item) != null;
    }

    /// <summary>
    /// With a skin, the equipped slot must have a skin whose ident matches; a null skin argument
    /// ignores skins.
    /// </summary>
    public bool IsEquipped(PlayerItemData item, PlayerItemData.PlayerItemSkin skin)
    {
        if (skin == null) return IsEquipped(item);

        PlayerEquipment pe = GetEquipmentByEquippedItem(item);
        if (pe != null && pe.skin != null && pe.skin.ident.Equals(skin.ident))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scans the skills of every equipped item and stops at the first one of the given type.
    /// </summary>
    public bool IsSkillEquipped(SkillData.Type skillType)
    {
        List<PlayerEquipment> equippedItems = GetAllEquippedItems();
        for (int i = 0; i < equippedItems.Count; i++)
        {
            PlayerItemData item = equippedItems[i].item;
            for (int j = 0; j < item.skills.Count; j++)
            {
                if (item.skills[j].data.type == skillType)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Adds up the value of every equipped skill of this type into a new object; returns null when
    /// no equipped item has it. For example, 10 on the weapon plus 5 on the boots gives 15.
    /// </summary>
    public PlayerItemData.PlayerItemSkill GetEquippedSkill(SkillData.Type skillType)
    {
        PlayerItemData.PlayerItemSkill result = null;
        List<PlayerEquipment> equippedItems = GetAllEquippedItems();
        for (int i = 0; i < equippedItems.Count; i++)
        {
            PlayerItemData item = equippedItems[i].item;
            for (int j = 0; j < item.skills.Count; j++)
            {
                PlayerItemData.PlayerItemSkill skill = item.skills[j];
                if (skill.data.type == skillType)
                {
                    if (result == null)
                    {
                        result = new PlayerItemData.PlayerItemSkill();
                        result.data = skill.data;
                    }
                    result.value += skill.value;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same summing as GetEquippedSkill, with one entry per skill type found across all equipped
    /// items.
    /// </summary>
    public List<PlayerItemData.PlayerItemSkill> GetEquippedSkills()
    {
        Dictionary<SkillData.Type, PlayerItemData.PlayerItemSkill> result = new Dictionary<SkillData.Type, PlayerItemData.PlayerItemSkill>();
        List<PlayerEquipment> equippedItems = GetAllEquippedItems();
        for (int i = 0; i < equippedItems.Count; i++)
        {
            PlayerItemData item = equippedItems[i].item;
            for (int j = 0; j < item.skills.Count; j++)
            {
                PlayerItemData.PlayerItemSkill skill = item.skills[j];

                if (!result.ContainsKey(skill.data.type))
                {
                    PlayerItemData.PlayerItemSkill resultskill = new PlayerItemData.PlayerItemSkill();
                    resultskill.data = skill.data;
                    result[skill.data.type] = resultskill;
                }
                result[skill.data.type].value += skill.value;
            }
        }
        return result.Values.ToList();
    }

	public void Equip(PlayerItemData item, PlayerItemData.PlayerItemSkin skin = null)
	{
        Equip(new PlayerEquipment(item, skin));
    }

    /// <summary>
    /// Sends the equipment to the slot matching its item type through the property setter, which
    /// stores only idents; a type with no case is ignored.
    /// </summary>
    public void Equip(PlayerEquipment equipment)
    {
        switch (equipment.item.GetItemType())
        {
            case PlayerItemData.Type.Armor:
                equippedArmor = equipment;
                break;
            case PlayerItemData.Type.Bandana:
                equippedBandana = equipment;
                break;
            case PlayerItemData.Type.Boots:
                equippedBoots = equipment;
                break;
            case PlayerItemData.Type.Glasses:
                equippedGlasses = equipment;
                break;
            case PlayerItemData.Type.Legs:
                equippedLegs = equipment;
                break;
            case PlayerItemData.Type.Trunk:
                equippedTrunk = equipment;
                break;
            case PlayerItemData.Type.Weapon:
                equippedWeapon = equipment;
                break;
            case PlayerItemData.Type.Grenade:
                equippedGrenade = equipment;
                break;
        }
	}

	public bool ExistsItemProgress(string itemIdent)
	{
		return _itemsProgress.ContainsKey(itemIdent);
	}

    /// <summary>
    /// Indexes without checking, so an unknown ident throws; use ExistsItemProgress first when the
    /// ident may not be loaded.
    /// </summary>
    public PlayerItemProgress GetItemProgress(string itemIdent)
    {
        return _itemsProgress[itemIdent];
    }

    /// <summary>
    /// Goes through all items in InventoryData and keeps those whose progress has isNew set.
    /// </summary>
    public List<PlayerItemData> GetNewItems()
    {
        List<PlayerItemData> itemsList = new List<PlayerItemData>();

        var allItems = InventoryData.instance.GetAllPlayerItems();
        for (int i = 0; i < allItems.Count; i++)
        {
            var item = allItems[i];
            if (item.GetProgress().isNew)
            {
                itemsList.Add(item);
            }
        }

        return itemsList;
    }

    public List<PlayerItemData> GetNewItemsByType(PlayerItemData.Type type)
    {
        List<PlayerItemData> itemsList = new List<PlayerItemData>();

        var items = InventoryData.instance.GetPlayerItemsByType(type);
        for (int i = 0; i < items.Count; i++)
        {
            var item = items[i];
            if (item.GetProgress().isNew)
            {
                itemsList.Add(item);
            }
        }

        return itemsList;
    }

    /// <summary>
    /// Goes through all items in InventoryData and keeps those whose CanUpgrade is true, so locked
    /// and max-level items are left out.
    /// </summary>
    public List<PlayerItemData> GetReadyToUpgradeItems()
    {
        List<PlayerItemData> itemsList = new List<PlayerItemData>();

        var allItems = InventoryData.instance.GetAllPlayerItems();
        for (int i = 0; i < allItems.Count; i++)
        {
            var item = allItems[i];
            if (item.GetProgress().CanUpgrade())
            {
                itemsList.Add(item);
            }
        }

        return itemsList;
    }

    public List<PlayerItemData> GetReadyToUpgradeItemsByType(PlayerItemData.Type type)
    {
        List<PlayerItemData> itemsList = new List<PlayerItemData>();

        var items = InventoryData.instance.GetPlayerItemsByType(type);
        for (int i = 0; i < items.Count; i++)
        {
            var item = items[i];
            if (item.GetProgress().CanUpgrade())
            {
                itemsList.Add(item);
            }
        }

        return itemsList;
    }

    /// <summary>
    /// Returns null when no item's min-level stats had this type when OnLoad ran.
    /// </summary>
    public PlayerItemData.PlayerItemStatValue GetMinStatValueByType(StatData.Type type)
    {
        if (_minStats.ContainsKey(type))
        {
            return _minStats[type];
        }
        return null;
    }

    public PlayerItemData.PlayerItemStatValue GetMinStatValueByTypeAndItem(StatData.Type statType, PlayerItemData.Type itemType)
    {
        if (_minStatsByItemType.ContainsKey(itemType))
        {
            var stats = _minStatsByItemType[itemType];
            if (stats.ContainsKey(statType))
            {
                return stats[statType];
            }
        }
        return null;
    }

    /// <summary>
    /// Adds, over every item type, the lowest min-level value of the stat, which gives the weakest
    /// total a full set could have. For example, weapon 5 plus armor 2 gives 7.
    /// </summary>
    public PlayerItemData.PlayerItemStatValue GetMinEquippedPossibleStatValue(StatData.Type statType)
    {
        PlayerItemData.PlayerItemStatValue totalPossibleStatValue = new PlayerItemData.PlayerItemStatValue(statType, 0);

        foreach (var entry in _minStatsByItemType)
        {
            if (entry.Value.ContainsKey(statType))
            {
                totalPossibleStatValue.value += entry.Value[statType].value;
            }
        }

        return totalPossibleStatValue;
    }

    public PlayerItemData.PlayerItemStatValue GetMaxStatValueByType(StatData.Type type)
    {
        if (_maxStats.ContainsKey(type))
        {
            return _maxStats[type];
        }
        return null;
    }

    public PlayerItemData.PlayerItemStatValue GetMaxStatValueByTypeAndItem(StatData.Type statType, PlayerItemData.Type itemType)
    {
        if (_maxStatsByItemType.ContainsKey(itemType))
        {
            var stats = _maxStatsByItemType[itemType];
            if (stats.ContainsKey(statType))
            {
                return stats[statType];
            }
        }
        return null;
    }

    /// <summary>
    /// Mirror of the min total: adds the highest max-level value per item type, which gives the
    /// strongest total a full set could have.
    /// </summary>
    public PlayerItemData.PlayerItemStatValue GetMaxEquippedPossibleStatValue(StatData.Type statType)
    {
        PlayerItemData.PlayerItemStatValue totalPossibleStatValue = new PlayerItemData.PlayerItemStatValue(statType, 0);

        foreach (var entry in _maxStatsByItemType)
        {
            if (entry.Value.ContainsKey(statType))
            {
                totalPossibleStatValue.value += entry.Value[statType].value;
            }
        }

        return totalPossibleStatValue;
    }

    /// <summary>
    /// For each stat entry of a new level-stats object, adds that stat's current value from every
    /// equipped item.
    /// </summary>
    public PlayerItemData.PlayerItemLevelStats GetEquippedStats()
    {
        var equipped = GetAllEquippedItems();
        PlayerItemData.PlayerItemLevelStats resultStats = new PlayerItemData.PlayerItemLevelStats();
        for (int i = 0; i < resultStats.stats.Length; i++)
        {
            var stat = resultStats.stats[i];
            for (int j = 0; j < equipped.Count; j++)
            {
                stat.value += equipped[j].item.GetCurrentStats().GetStatByType(stat.statType).value;
            }
        }
        return resultStats;
    }

    /// <summary>
    /// The equipped weapon's item is cast to WeaponData to read its current DPS.
    /// </summary>
    public int GetEquippedDPS()
    {
        WeaponData weapon = (WeaponData)this.equippedWeapon.item;
        return weapon.GetCurrentDPS();
    }

    /// <summary>
    /// Builds the dictionary key; for example, region 2 stage 5 gives "stage2-5".
    /// </summary>
    private string GetStageCampaignIdent(int region, int stage)
    {
        return "stage" + region + "-" + stage;
    }

    /// <summary>
    /// Indexes without checking, so a region and stage pair that OnLoad did not create throws.
    /// </summary>
    public StageCampaignProgress GetStageCampaignProgress(int region, int stage)
    {
        return _stagesCampaignProgress[GetStageCampaignIdent(region, stage)];
    }

    /// <summary>
    /// Collects campaign stages, in order up to and including the next one to complete, that give
    /// blueprints of this item, then adds the easy stage of each unlocked special event whose
    /// mystery rewards include it.
    /// </summary>
    public List<StageData> GetAvailableStagesContainingItemBlueprintReward(PlayerItemData item, bool includeClaimedRewards = false)
    {
        List<StageData> stages = new List<StageData>();

        List<RegionData> regions = InventoryData.instance.regions;
        List<SpecialEventData> specialEvents = InventoryData.instance.GetSpecialEventsOrderedByUnlockLevel();

        bool finished = false;

        for (int i = 0; i < regions.Count; i++)
        {
            RegionData region = regions[i];

            for (int j = 0; j < region.stages.Count; j++)
            {
                StageData stage = region.stages[j];

                PlayerStats.StageCampaignProgress progress = stage.GetCampaignProgress();
                bool added = false;
                // A mission only counts when it gives more than 0 blueprints. Unless
                // includeClaimedRewards is set, it must also still be incomplete; added keeps a
                // stage from being listed twice.
                if ((stage.campaign.mission1.blueprintItem == item) && (stage.campaign.mission1.blueprintQuantity > 0))
                {
                    if (includeClaimedRewards || !progress.mission1Completed)
                    {
                        stages.Add(stage);
                        added = true;
                    }
                }
                if (!added && (stage.campaign.mission2.blueprintItem == item) && (stage.campaign.mission2.blueprintQuantity > 0))
                {
                    if (includeClaimedRewards || !progress.mission2Completed)
                    {
                        stages.Add(stage);
                        added = true;
                    }
                }
                if (!added && (stage.campaign.mission3.blueprintItem == item) && (stage.campaign.mission3.blueprintQuantity > 0))
                {
                    if (includeClaimedRewards || !progress.mission3Completed)
                    {
                        stages.Add(stage);
                    }
                }

                // The stage is checked before the break, so the first stage without mission1 done
                // is still included, and everything after it is not.
                finished = !stage.GetCampaignProgress().mission1Completed;
                if (finished) break;
            }

            if (finished) break;
        }

        // Each unlocked event is added at most once, no matter how many of its mystery rewards are
        // this item.
        for (int i = 0; i < specialEvents.Count; i++)
        {
            SpecialEventData specialEvent = specialEvents[i];
            if (specialEvent.IsUnlocked())
            {
                for (int j = 0; j < specialEvent.misteryRewards.Count; j++)
                {
                    if (specialEvent.misteryRewards[j].playerItem == item)
                    {
                        stages.Add(specialEvent.stageEasy);
                        break;
                    }
                }
            }
        }

        return stages;
    }

    /// <summary>
    /// First stage in region and stage order whose mission1 is not done; null when the whole
    /// campaign is done.
    /// </summary>
    public StageData GetNextStageCampaignToComplete()
    {
        List<RegionData> regions = InventoryData.instance.regions;
        for (int i = 0; i < regions.Count; i++)
        {
            RegionData region = regions[i];
            for (int j = 0; j < region.stages.Count; j++)
            {
                StageData stage = region.stages[j];
                if (!stage.GetCampaignProgress().mission1Completed)
                {
                    return stage;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Counts regions from the start whose stages all have mission1 done, and stops at the first
    /// region that does not.
    /// </summary>
    public int GetNumCampaignRegionsCompleted()
    {
        int count = 0;

        List<RegionData> regions = InventoryData.instance.regions;
        for (int i = 0; i < regions.Count; i++)
        {
            bool completed = true;
            RegionData region = regions[i];
            for (int j = 0; j < region.stages.Count; j++)
            {
                StageData stage = region.stages[j];
                if (!stage.GetCampaignProgress().mission1Completed)
                {
                    completed = false;
                    break;
                }
            }
            if (completed)
            {
                count++;
            }
            else
            {
                break;
            }
        }

        return count;
    }

    /// <summary>
    /// For each region, counts stages with mission1 done, in order, up to the first gap, and stops
    /// after a region that is not complete. For example, 3 stages done in region 1 plus 1 in region
    /// 2 gives 4.
    /// </summary>
    public int GetNumStagesCampaignCompleted()
    {
        int count = 0;

        List<RegionData> regions = InventoryData.instance.regions;
        for (int i = 0; i < regions.Count; i++)
        {
            bool completed = true;
            RegionData region = regions[i];
            for (int j = 0; j < region.stages.Count; j++)
            {
                StageData stage = region.stages[j];
                if (!stage.GetCampaignProgress().mission1Completed)
                {
                    completed = false;
                    break;
                }
            }

            // This second pass runs even for the region that is not complete, so its leading
            // completed stages are still counted.
            for (int j = 0; j < region.stages.Count; j++)
            {
                StageData stage = region.stages[j];
                if (stage.GetCampaignProgress().mission1Completed)
                {
                    count++;
                }
                else
                {
                    break;
                }
            }

            if (!completed)
            {
                break;
            }
        }

        return count;
    }

    /// <summary>
    /// A region is locked when the next stage to complete is in an earlier region; once the
    /// campaign is done, no region is locked.
    /// </summary>
    public bool IsCampaignRegionLocked(int region)
    {
        StageData nextCampaignStage = GetNextStageCampaignToComplete();
        if (nextCampaignStage != null && nextCampaignStage.campaign.region < region) return true;
        return false;
    }

    /// <summary>
    /// Replaces the offers with six items: two weapons chosen for the next campaign stage, one
    /// random item from each of up to four other types, and then the earliest weapons not yet
    /// offered until there are six.
    /// </summary>
    public void RefreshBlackMarketBlueprints()
    {
        blackMarketBlueprints.Clear();

        List<PlayerItemData> itemsForBlackMarket = new List<PlayerItemData>();

        int playerLevel = PlayerStats.instance.level;

        List<PlayerItemData> weapons = InventoryData.instance.GetPlayerItemsByTypeOrderedByUnlockLevel(PlayerItemData.Type.Weapon);

        WeaponData weaponHighest = null;
        WeaponData weaponHigher = null;

        // Without a next stage, the whole campaign is done and the weapon search is skipped, so
        // the fallbacks below are used.
        StageData campaignStage = instance.GetNextStageCampaignToComplete();
        if (campaignStage != null)
        {
            // Goes from the weapon with the highest unlock level down, taking the first two the
            // player can unlock whose max-level DPS meets the next stage's requirement.
            for (int i = weapons.Count - 1; i >= 0; i--)
            {
                WeaponData weapon = (WeaponData)weapons[i];

                if (playerLevel >= weapon.playerLevelToUnlock && weapon.GetDPS(weapon.maxLevel) >= campaignStage.dpsRequired)
                {
                    if (weaponHighest == null)
                    {
                        weaponHighest = weapon;
                    }
                    else if (weaponHigher == null)
                    {
                        weaponHigher = weapon;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        // Fallbacks are the first entries of the weapon list, which is ordered by unlock level.
        if (weaponHighest == null)
        {
            weaponHighest = (WeaponData)weapons[0];
        }

        if (weaponHigher == null)
        {
            weaponHigher = (WeaponData)weapons[1];
        }

        itemsForBlackMarket.Add(weaponHighest);
        itemsForBlackMarket.Add(weaponHigher);

        // Candidate types other than weapons; a type stays only if it has an item the player can
        // unlock that still needs blueprints.
        List <PlayerItemData.Type> typesForBlackMarket = new List<PlayerItemData.Type>();

        typesForBlackMarket.Add(PlayerItemData.Type.Armor);
        typesForBlackMarket.Add(PlayerItemData.Type.Bandana);
        typesForBlackMarket.Add(PlayerItemData.Type.Boots);
        typesForBlackMarket.Add(PlayerItemData.Type.Glasses);
        typesForBlackMarket.Add(PlayerItemData.Type.Grenade);
        typesForBlackMarket.Add(PlayerItemData.Type.Legs);
        typesForBlackMarket.Add(PlayerItemData.Type.Trunk);

        List<PlayerItemData.Type> availableTypesForBlackMarket = new List<PlayerItemData.Type>();
        for (int i = 0; i < typesForBlackMarket.Count; i++)
        {
            PlayerItemData.Type type = typesForBlackMarket[i];
            List<PlayerItemData> items = InventoryData.instance.GetPlayerItemsByTypeOrderedByUnlockLevel(type);
            for (int j = 0; j < items.Count; j++)
            {
                PlayerItemData item = items[j];
                if (playerLevel >= item.playerLevelToUnlock && item.GetRemainingBlueprintsForMaxUpgrade() > 0)
                {
                    availableTypesForBlackMarket.Add(type);
                    break;
                }
            }
        }
        // Drops random types until at most four remain, so the non-weapon slots never pass four.
        while (availableTypesForBlackMarket.Count > 4)
        {
            availableTypesForBlackMarket.RemoveAt(UnityEngine.Random.Range(0, availableTypesForBlackMarket.Count));
        }

        // Picks one eligible item at random from each remaining type, using the same eligibility
        // check as above.
        for (int i = 0; i < availableTypesForBlackMarket.Count; i++)
        {
            PlayerItemData.Type type = availableTypesForBlackMarket[i];
            List<PlayerItemData> items = InventoryData.instance.GetPlayerItemsByTypeOrderedByUnlockLevel(type);
            List<PlayerItemData> available = new List<PlayerItemData>();
            for (int j = 0; j < items.Count; j++)
            {
                PlayerItemData item = items[j];
                if (playerLevel >= item.playerLevelToUnlock && item.GetRemainingBlueprintsForMaxUpgrade() > 0)
                {
                    available.Add(item);
                }
            }
            if (available.Count > 0)
            {
                itemsForBlackMarket.Add(available[UnityEngine.Random.Range(0, available.Count)]);
            }

        }

        // Tops the list up to six with weapons in unlock order, skipping those already offered by
        // reference.
        int counter = 0;
        while (itemsForBlackMarket.Count < 6)
        {
            WeaponData weapon = (WeaponData)weapons[counter];
            bool found = false;
            for (int i = 0; i < itemsForBlackMarket.Count; i++)
            {
                PlayerItemData item = itemsForBlackMarket[i];
                if (item == weapon)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                itemsForBlackMarket.Add(weapon);
            }
            counter++;
        }

        for (int i = 0; i < itemsForBlackMarket.Count; i++)
        {
            PlayerItemData item = itemsForBlackMarket[i];
            PlayerStats.BlackMarketBlueprint bmb = new PlayerStats.BlackMarketBlueprint();
            bmb.itemIdent = item.ident;

            // The first two entries, the chosen weapons, offer exactly what the next upgrade still
            // needs.
            if (i == 0 || i == 1)
            {
                bmb.numBlueprints = item.GetRemainingBlueprintsForNextUpgrade();
            }
            else
            {
                // The int overload of Random.Range excludes its upper bound, so this gives 1 to 5
                // blueprints, limited by what the item still needs to reach max.
                int random = UnityEngine.Random.Range(1, 6);
                bmb.numBlueprints = Mathf.Min(random, item.GetRemainingBlueprintsForMaxUpgrade());
            }

            // An offer of 0 blueprints is shown as 1 blueprint already sold, which keeps six
            // entries in the list.
            if (bmb.numBlueprints > 0)
            {
                bmb.sold = false;
            }
            else
            {
                bmb.numBlueprints = 1;
                bmb.sold = true;
            }
            blackMarketBlueprints.Add(bmb);
        }
    }

    /// <summary>
    /// Zero when the trigger is missing or cannot be parsed, which counts as due.
    /// </summary>
    public TimeSpan GetRemainingTimeForRefreshingBlackMarketBlueprints()
    {
        return instance.GetRemainingTimeForTrigger(_keyTimeTriggerRefreshBlackMarket);
    }

    /// <summary>
    /// When due, rebuilds the offers and schedules the next 19:00. Returns whether it refreshed,
    /// and OnLoad uses that to skip its own checks.
    /// </summary>
    public bool CheckBlackMarketBlueprintsRefresh()
    {
        if (GetRemainingTimeForRefreshingBlackMarketBlueprints().TotalSeconds <= 0)
        {
            RefreshBlackMarketBlueprints();
            SetTriggerForNextHourDayDate(_keyTimeTriggerRefreshBlackMarket, hourRefreshBlackMarket);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns a new list, so removing from it does not change pendingRewards.
    /// </summary>
    public List<PendingReward> GetBlueprintPendingRewards()
    {
        return pendingRewards.FindAll(r => r.type == PendingReward.Type.Blueprint);
    }

    public List<PendingReward> GetCurrencyPendingRewards(CurrencyData.Type type)
    {
        return pendingRewards.FindAll(r => r.type == PendingReward.Type.Currency && r.currencyType == type);
    }

    public void RemoveBlueprintPendingRewards()
    {
        pendingRewards.RemoveAll(r => r.type == PendingReward.Type.Blueprint);
    }

    public void RemoveCurrencyPendingRewards(CurrencyData.Type type)
    {
        pendingRewards.RemoveAll(r => r.type == PendingReward.Type.Currency && r.currencyType == type);
    }

    /// <summary>
    /// Adds up the pending blueprints per item ident, then counts everything beyond what each item
    /// needs to reach max. For example, 5 pending with 3 needed gives 2 scraps; unknown idents add
    /// nothing.
    /// </summary>
    public int CalcScrapsFromBlueprintPendingRewards()
    {
        List<PendingReward> blueprintRewards = GetBlueprintPendingRewards();
        Dictionary<string, int> numBlueprintToClaim = new Dictionary<string, int>();
        for (int i = 0; i < blueprintRewards.Count; i++)
        {
            PendingReward reward = blueprintRewards[i];
            if (numBlueprintToClaim.ContainsKey(reward.itemIdent))
            {
                numBlueprintToClaim[reward.itemIdent] += reward.quantity;
            }
            else
            {
                numBlueprintToClaim[reward.itemIdent] = reward.quantity;
            }
        }

        int newScraps = 0;
        foreach (var entry in numBlueprintToClaim)
        {
            PlayerItemData item = InventoryData.instance.GetItemByIdent(entry.Key);
            if (item != null)
            {
                int numBlueprintsForUpgrade = item.GetRemainingBlueprintsForMaxUpgrade();
                newScraps += Mathf.Max(0, entry.Value - numBlueprintsForUpgrade);
            }
        }

        return newScraps;
    }

    /// <summary>
    /// Writes each trigger that can be parsed to the Unity console; unreadable dates are skipped.
    /// </summary>
    public void LogDateTriggers()
    {
        foreach (var entry in _dateTriggers)
        {
            string key = entry.Key;
            DateTrigger dateTrigger = entry.Value;
            DateTime date = new DateTime();
            if (DateTime.TryParse(dateTrigger.date, out date))
            {
                Debug.Log(key + ": " + date.ToString("HH:mm dd MMMM, yyyy"));
            }
        }
    }

    /// <summary>
    /// Same check as ExistsDateTrigger.
    /// </summary>
    public bool ContainsTrigger(string key)
    {
        return _dateTriggers.ContainsKey(key);
    }

    public bool ExistsDateTrigger(string key)
    {
        return _dateTriggers.ContainsKey(key);
    }

    /// <summary>
    /// True only when the stored time can be parsed and now is strictly later; a missing or
    /// unreadable trigger counts as not reached.
    /// </summary>
    public bool IsDateTriggerReached(string key)
    {
        if (_dateTriggers.ContainsKey(key))
        {
            DateTrigger dateTrigger = _dateTriggers[key];
            DateTime date = new DateTime();
            if (DateTime.TryParse(dateTrigger.date, out date))
            {
                DateTime now = DateTime.Now;
                return (now.CompareTo(date) > 0);
            }
        }
        return false;
    }

    /// <summary>
    /// Negative once the time has passed. A missing or unreadable trigger gives a zero TimeSpan,
    /// which the Check methods treat as due.
    /// </summary>
    public TimeSpan GetRemainingTimeForTrigger(string key)
    {
        if (_dateTriggers.ContainsKey(key))
        {
            DateTrigger dateTrigger = _dateTriggers[key];
            DateTime date = new DateTime();
            if (DateTime.TryParse(dateTrigger.date, out date))
            {
                return date - DateTime.Now;
            }
        }
        return new TimeSpan();		
    }

    /// <summary>
    /// On failure, result is set to the default DateTime and false is returned.
    /// </summary>
    public bool GetDateTrigger(string key, out DateTime result)
    {
        if (_dateTriggers.ContainsKey(key))
        {
            DateTrigger dateTrigger = _dateTriggers[key];
            if (DateTime.TryParse(dateTrigger.date, out result))
            {
                return true;
            }
        }

        result = new DateTime();
        return false;
    }

    /// <summary>
    /// Replaces any earlier trigger under this key. The date is written as text in the current
    /// culture's format, the same culture that TryParse reads it back with.
    /// </summary>
    public void SetDateTrigger(string key, DateTime time)
    {
        _dateTriggers[key] = new DateTrigger(key, time.ToString());
    }

    public void RemoveDateTrigger(string key)
    {
        _dateTriggers.Remove(key);
    }

    /// <summary>
    /// Schedules the next time the clock reaches the given hour: at 18:30 with hour 19 that is
    /// today at 19:00, and at 19:05 or exactly 19:00 it is tomorrow at 19:00.
    /// </summary>
    public void SetTriggerForNextHourDayDate(string key, int hour)
    {
        DateTime now = DateTime.Now;
        DateTime triggerTime = new DateTime(now.Year, now.Month, now.Day, hour, 0, 0);
        if (now.Hour >= hour)
        {
            triggerTime = triggerTime.AddDays(1.0d);
        }
        SetDateTrigger(key, triggerTime);
    }

    /// <summary>
    /// Sets the trigger to now, so IsDateTriggerReached becomes true right after.
    /// </summary>
    public void SetTriggerNow(string key)
    {
        SetDateTrigger(key, DateTime.Now);
    }

    /// <summary>
    /// Minutes and hours helpers go through here, converted to seconds.
    /// </summary>
    public void SetTriggerAddingSeconds(string key, int numSeconds)
    {
        DateTime now = DateTime.Now;
        TimeSpan ts = new TimeSpan(0, 0, numSeconds);
        DateTime triggerTime = now.Add(ts);
        SetDateTrigger(key, triggerTime);
    }

    public void SetTriggerAddingMinutes(string key, int numMinutes)
    {
        SetTriggerAddingSeconds(key, numMinutes * 60);
    }

    public void SetTriggerAddingHours(string key, int numHours)
    {
        SetTriggerAddingSeconds(key, numHours * 3600);
    }

    #region Video crates

    /// <summary>
    /// Linear search by crate type. On a miss it appends and returns a zeroed counter, so even
    /// reading a count adds an entry.
    /// </summary>
    private CrateOpening GetOrCreateVideoCrateOpening(CrateData.Type type)
    {
        for (int i = 0; i < videoCrateOpening.Count; i++)
        {
            CrateOpening co = videoCrateOpening[i];
            if (co.crateType == type)
            {
                return co;
            }
        }

        CrateOpening newCO = new CrateOpening();
        newCO.crateType = type;
        newCO.openings = 0;
        videoCrateOpening.Add(newCO);

        return newCO;
    }

    /// <summary>
    /// Increments the counter for this crate type, creating it first if needed.
    /// </summary>
    public void AddVideoCrateOpening(CrateData.Type type)
    {
        var co = GetOrCreateVideoCrateOpening(type);
        co.openings++;
    }

    public int GetNumVideoCrateOpenings(CrateData.Type type)
    {
        var co = GetOrCreateVideoCrateOpening(type);
        return co.openings;
    }

    /// <summary>
    /// Zeroes the counter of every crate type listed in InventoryData; counters for other types are
    /// left as they are.
    /// </summary>
    private void ResetCrateOpenings()
    {
        var cratesList = InventoryData.instance.crates;
        for (int i = 0; i < cratesList.Count; i++)
        {
            var crateData = cratesList[i];
            var co = GetOrCreateVideoCrateOpening(crateData.type);
            co.openings = 0;
        }
    }

    public TimeSpan GetRemainingTimeForResettingCrateOpenings()
    {
        return instance.GetRemainingTimeForTrigger(_keyTimeTriggerResetCrateOpening);
    }

    /// <summary>
    /// When due, zeroes every counter and schedules the next 19:00; returns whether the reset
    /// happened.
    /// </summary>
    public bool CheckResetCrateOpenings()
    {
        if (GetRemainingTimeForResettingCrateOpenings().TotalSeconds <= 0)
        {
            ResetCrateOpenings();
            SetTriggerForNextHourDayDate(_keyTimeTriggerResetCrateOpening, hourResetCrateOpening);
            return true;
        }
        return false;
    }

    #endregion Video crates
}
