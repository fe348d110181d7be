/*
 * Central catalog asset for game data: currency, region, range, stat, IAP, crate, vehicle,
 * power-up, rarity, enemy and special-event lists, plus per-slot player items and their defaults.
 * Code reaches it through the static instance property, which loads the asset from Resources on
 * first use and keeps it for later calls. Most lookups scan one list and return the first match or
 * null, and the item queries upcast the typed lists to PlayerItemData. GetItemByIdent builds a
 * static ident dictionary once, and the stage and IAP queries combine region, event and purchase
 * state into ordered or filtered lists.
 */
using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerInventory", menuName = "Data/Mambo/Inventory", order = 1)]
public class InventoryData : ScriptableObject
{
    public CanvasLoading canvasLoadingPrefab;

    [Space]
    public List<CurrencyData> currencies;
    public List<RegionData> regions;
    public List<RangeData> ranges;
    public List<StatData> stats;
    public List<IAPData> iaps;
    public List<CrateData> crates;
    public List<VehicleData> vehicles;
    public List<WeaponPowerUpData> weaponPowerUps;
    public List<RarityData> rarities;
    public List<EnemyData> enemies;
    public List<SpecialEventData> specialEvents;

    [Space]
    [Header("Player")]
    public HeadData defaultHead;
    
    [Space]
    public GlassesData defaultGlasses;
    
    [Space]
    public TrunkData defaultTrunk;
    
    [Space]
    public ArmorData defaultArmor;
    
    [Space]
    public BandanaData defaultBandana;
    
    [Space]
    public LegsData defaultLegs;
    
    [Space]
    public BootsData defaultBoots;
    
    /// <summary>
    /// The item lists start empty rather than null, so the loops and ConvertAll calls below run on
    /// a newly created asset.
    /// </summary>
    public List<HeadData> heads = new List<HeadData>();
    
    public List<GlassesData> glasses = new List<GlassesData>();
    
    public List<TrunkData> trunks = new List<TrunkData>();
    
    public List<ArmorData> armors = new List<ArmorData>();

    public List<BandanaData> bandanas = new List<BandanaData>();

    public List<LegsData> legs = new List<LegsData>();

    public List<BootsData> boots = new List<BootsData>();

    [Space]
    public WeaponData defaultWeapon;

    public List<WeaponData> weapons = new List<WeaponData>();

    [Space]
    public GrenadeData defaultGrenade;

    public List<GrenadeData> grenades = new List<GrenadeData>();

    /// <summary>
    /// Static ident-to-item cache shared by every InventoryData object. It is filled on the first
    /// GetItemByIdent call and never rebuilt, so later edits to the item lists do not reach it.
    /// </summary>
    private static Dictionary<string, PlayerItemData> _allItems ;
    private static InventoryData _instance = null;

    public static InventoryData instance
    {
        get
        {
            // Unity's null check also treats a destroyed asset as null, which triggers a reload.
            // If the load finds nothing or an asset of another type, "as" yields null and the next
            // access tries again.
            if (_instance == null)
            {
                _instance = Resources.Load("Data/Inventory") as InventoryData;
            }
            return _instance;
        }
    }

    /// <summary>
    /// Linear scan that returns the first currency of the given type, or null when none matches.
    /// GetEnemyByType and the later GetXByType, GetRegionByOrder and GetRangeByLevel lookups follow
    /// the same rule.
    /// </summary>
    public CurrencyData GetCurrencyByType(CurrencyData.Type type)
    {
        for (int i = 0; i < this.currencies.Count; i++)
        {
            CurrencyData currency = this.currencies[i];
            if (currency.type == type)
            {
                return currency;
            }
        }
        return null;
    }


    public EnemyData GetEnemyByType(Enemy.Type type)
    {
        for (int i = 0; i < this.enemies.Count; i++)
        {
            EnemyData enemy = this.enemies[i];
            if (enemy.type == type)
            {
                return enemy;
            }
        }
        return null;
    }

    /// <summary>
    /// Items are collected in the order glasses, trunks, armors, bandanas, legs, boots, weapons,
    /// grenades. Heads are not included, so they are also missing from the GetItemByIdent cache.
    /// </summary>
    public List<PlayerItemData> GetAllPlayerItems()
    {
        var allItems = new List<PlayerItemData>();
        allItems.AddRange(glasses.ConvertAll<PlayerItemData>(x => x));
        allItems.AddRange(trunks.ConvertAll<PlayerItemData>(x => x));
        allItems.AddRange(armors.ConvertAll<PlayerItemData>(x => x));
        allItems.AddRange(bandanas.ConvertAll<PlayerItemData>(x => x));
        allItems.AddRange(legs.ConvertAll<PlayerItemData>(x => x));
        allItems.AddRange(boots.ConvertAll<PlayerItemData>(x => x));
        allItems.AddRange(weapons.ConvertAll<PlayerItemData>(x => x));
        allItems.AddRange(grenades.ConvertAll<PlayerItemData>(x => x));
        return allItems;
    }

    public List<PlayerItemData> GetPlayerItemsByType(PlayerItemData.Type type)
    {
        // Stays null for any type that has no case below, including Head, so callers get null
        // rather than an empty list. Every matched case returns a new list.
        List<PlayerItemData> result = null;

        switch(type)
        {
            case PlayerItemData.Type.Armor:
            result = armors.ConvertAll<PlayerItemData>(x => x);
            break;

            case PlayerItemData.Type.Bandana:
            result = bandanas.ConvertAll<PlayerItemData>(x => x);
            break;

            case PlayerItemData.Type.Boots:
            result = boots.ConvertAll<PlayerItemData>(x => x);
            break;

            case PlayerItemData.Type.Glasses:
            result = glasses.ConvertAll<PlayerItemData>(x => x);
            break;

            case PlayerItemData.Type.Legs:
            result = legs.ConvertAll<PlayerItemData>(x => x);
            break;

            case PlayerItemData.Type.Trunk:
            result = trunks.ConvertAll<PlayerItemData>(x => x);
            break;

            case PlayerItemData.Type.Weapon:
            result = weapons.ConvertAll<PlayerItemData>(x => x);
            break;

            case PlayerItemData.Type.Grenade:
            result = grenades.ConvertAll<PlayerItemData>(x => x);
            break;
        }

        return result;

    }

    public List<PlayerItemData> GetPlayerItemsByTypeOrderedByUnlockLevel(PlayerItemData.Type type)
    {
        // GetPlayerItemsByType returns a new list, so sorting it leaves the asset's own lists
        // untouched. The type must be one it handles, because a null list here throws when Sort is
        // called.
        var items = GetPlayerItemsByType(type);
        // Order is default items first, then ascending playerLevelToUnlock, then ascending rarity.
        // For example, levels 3 and 5 give 3 - 5 = -2, so the level 3 item comes first. List.Sort
        // is not stable, so items equal on every key may swap places.
        items.Sort((a, b) => 
        {
            // NOTE: Always put default stats at the beginning of the list. Use fake blueprints to find it.
            if(a.GetDefaultStats().blueprints == 0)
            {
                return b.GetDefaultStats().blueprints == 0 ? 0 : -1;
            }
            else if (b.GetDefaultStats().blueprints == 0)
            {
                return 1;
            }
            else if(a.playerLevelToUnlock == b.playerLevelToUnlock)
            // NOTE: If item has same player level to unlock, sort by rarity.
                return a.rarity - b.rarity;
            else
                return a.playerLevelToUnlock - b.playerLevelToUnlock;
        });
        return items;
    }

    public string[] GetHeadsName()
    {
        // Names come from GetLocalizedName in list order, so index i of the array matches index i
        // of heads. The other Get...Name methods build their arrays the same way.
        string[] names = new string[this.heads.Count];
        for (int i = 0; i < this.heads.Count; i++)
        {
            HeadData item = this.heads[i];
            names[i] = item.GetLocalizedName();
        }
        return names;        
    }

    public string[] GetGlassesName()
    {
        string[] names = new string[this.glasses.Count];
        for (int i = 0; i < this.glasses.Count; i++)
        {
            GlassesData item = this.glasses[i];
            names[i] = item.GetLocalizedName();
        }
        return names;
    }

    public string[] GetTrunksName()
    {
        string[] names = new string[this.trunks.Count];
        for (int i = 0; i < this.trunks.Count; i++)
        {
            TrunkData item = this.trunks[i];
            names[i] = item.GetLocalizedName();
        }
        return names;
    }

    public string[] GetArmorsName()
    {
        string[] names = new string[this.armors.Count];
        for (int i = 0; i < this.armors.Count; i++)
        {
            ArmorData item = this.armors[i];
            names[i] = item.GetLocalizedName();
        }
        return names;
    }

    public string[] GetBandanasName()
    {
        string[] names = new string[this.bandanas.Count];
        for (int i = 0; i < this.bandanas.Count; i++)
        {
            BandanaData item = this.bandanas[i];
            names[i] = item.GetLocalizedName();
        }
        return names;
    }

    public string[] GetLegsName()
    {
        string[] names = new string[this.legs.Count];
        for (int i = 0; i < this.legs.Count; i++)
        {
            LegsData item = this.legs[i];
            names[i] = item.GetLocalizedName();
        }
        return names;
    }

    public string[] GetBootsName()
    {
        string[] names = new string[this.boots.Count];
        for (int i = 0; i < this.boots.Count; i++)
        {
            BootsData item = this.boots[i];
            names[i] = item.GetLocalizedName();
        }
        return names;
    }

    public string[] GetWeaponsName(bool includePowerUps = false)
    {
        // Power-up names follow the weapon names. With 3 weapons and 2 power-ups the array has 5
        // slots, and the power-ups fill indices 3 and 4.
        string[] names = new string[this.weapons.Count + (includePowerUps ? this.weaponPowerUps.Count : 0)];
        for (int i = 0; i < this.weapons.Count; i++)
        {
            WeaponData item = this.weapons[i];
            names[i] = item.GetLocalizedName();
        }

        if(includePowerUps)
        {
            int weaponsCount = this.weapons.Count;
            for (int i = 0; i < this.weaponPowerUps.Count; i++)
            {
                WeaponPowerUpData item = this.weaponPowerUps[i];
                names[weaponsCount + i] = item.GetLocalizedName();
            }
        }

        return names;
    }

    public List<WeaponData> GetWeaponsOrderedByMaxDPS()
    {
        // Sorts a copy by ascending max DPS, lowest first, so the weapons list keeps its asset
        // order.
        List<WeaponData> orderedWeapons = new List<WeaponData>(this.weapons);
        orderedWeapons.Sort((a, b) => 
        {
            return a.GetMaxDPS() - b.GetMaxDPS();
        });
        return orderedWeapons;
    }

    public string[] GetGrenadesName()
    {
        string[] names = new string[this.grenades.Count];
        for (int i = 0; i < this.grenades.Count; i++)
        {
            GrenadeData item = this.grenades[i];
            names[i] = item.GetLocalizedName();
        }
        return names;
    }

    public PlayerItemData GetItemByIdent(string ident)
    {
        // Create dictionary only 1 time
        if (_allItems == null)
        {
            _allItems = new Dictionary<string, PlayerItemData>();
            var allItems = GetAllPlayerItems();
            for (var i = 0; i < allItems.Count; i++)
            {
                var item = allItems[i];
                // A duplicate ident overwrites the earlier entry, so the item that comes later in
                // GetAllPlayerItems order wins.
                _allItems[item.ident] = item;
            }
        }

        // ident must not be null, because Dictionary.ContainsKey throws ArgumentNullException on a
        // null key.
        if (_allItems.ContainsKey(ident))
        {
            return _allItems[ident];
        }
        
        return null;
    }

    public RegionData GetRegionByOrder(int order)
    {
        for (int i = 0; i < this.regions.Count; i++)
        {
            RegionData region = this.regions[i];
            if (region.order == order)
            {
                return region;
            }
        }
        return null;
    }

    /// <summary>
    /// Walks regions by order 1, 2, 3 and so on, and within each region walks stages by order 1, 2,
    /// 3, stopping at the first missing number. With regions ordered 1, 2 and 4, region 4 and its
    /// stages are never reached; a gap in stage numbers likewise ends that region's stages.
    /// </summary>
    public List<StageData> GetCampaignStagesInOrder()
    {
        List<StageData> stagesInOrder = new List<StageData>();
        int regionOrder = 1;
        bool nextRegionExists = true;
        while (nextRegionExists)
        {
            RegionData region = GetRegionByOrder(regionOrder);
            if (region == null)
            {
                nextRegionExists = false;
                break;
            }

            int stageOrder = 1;
            bool nextStageExists = true;
            while (nextStageExists)
            {
                StageData stage = region.GetStageByOrder(stageOrder);
                if (stage == null)
                {
                    nextStageExists = false;
                    break;
                }
                else
                {
                    stagesInOrder.Add(stage);
                }

                stageOrder += 1;
            }

            regionOrder += 1;
        }

        return stagesInOrder;
    }

    public List<StageData> GetAllStages()
    {
        List<StageData> allStages = new List<StageData>();
        
        // Campaign stages come first, followed by each special event's stages in unlock-level
        // order.
        allStages.AddRange(GetCampaignStagesInOrder());
        allStages.AddRange(GetSpecialEventStagesOrderedByUnlockLevel());

        return allStages;
    }

    public List<StageData> GetSpecialEventStagesOrderedByUnlockLevel()
    {
        List<StageData> allSpecialEventStages = new List<StageData>();

        List<SpecialEventData> allSpecialEvent = GetSpecialEventsOrderedByUnlockLevel();
        for (int i = 0; i < allSpecialEvent.Count; i++)
        {
            SpecialEventData specialEvent = allSpecialEvent[i];
            // Each event adds three entries in the order easy, normal, hard, so 2 events give 6
            // stages. An unassigned stage is added as null.
            allSpecialEventStages.Add(specialEvent.stageEasy);
            allSpecialEventStages.Add(specialEvent.stageNormal);
            allSpecialEventStages.Add(specialEvent.stageHard);
        }
        return allSpecialEventStages;
    }

    public List<SpecialEventData> GetSpecialEventsOrderedByUnlockLevel()
    {
        // The copy is sorted by ascending playerLevelToUnlock, so the serialized specialEvents
        // order is untouched.
        List<SpecialEventData> orderedEvents = new List<SpecialEventData>(this.specialEvents);
        orderedEvents.Sort((a, b) => 
        {
            return a.playerLevelToUnlock - b.playerLevelToUnlock;
        });
        return orderedEvents;
    }

    public RangeData GetRangeByLevel(int level)
    {
        for (int i = 0; i < this.ranges.Count; i++)
        {
            if (ranges[i].level == level)
            {
                return ranges[i];
            }
        }

        return null;
    }

    public StatData GetStatByType(StatData.Type type)
    {
        for(int i = 0; i < this.stats.Count; i++)
        {
            if (this.stats[i].type == type)
            {
                return this.stats[i];
            }
        }

        return null;
    }

    public CrateData GetCrateByType(CrateData.Type type)
    {
        for(int i = 0; i < this.crates.Count; i++)
        {
            if (this.crates[i].type == type)
            {
                return this.crates[i];
            }
        }

        return null;
    }

    public VehicleData GetVehicleByType(VehicleData.Type type)
    {
        for(int i = 0; i < this.vehicles.Count; i++)
        {
            if (this.vehicles[i].type == type)
            {
                return this.vehicles[i];
            }
        }

        return null;
    }

    public RarityData GetRarityByType(RarityData.Type type)
    {
        for (int i = 0; i < this.rarities.Count; i++)
        {
            if (this.rarities[i].type == type)
            {
                return this.rarities[i];
            }
        }

        return null;
    }

    public List<IAPData> GetAvailableIAPs()
    {
        // Reads iaps from InventoryData.instance, so the result comes from the Resources-loaded
        // asset whichever object this is called on.
        var iaps = InventoryData.instance.iaps;
        var availableIAPs = new List<IAPData>();

        for (int i = 0; i < iaps.Count; i++)
        {
            var iap = iaps[i];

            // An IAP is kept only if it is unlocked and is either repeatable or not yet among
            // PlayerStats' purchased idents. Source order is preserved.
            if (iap.IsUnlocked())
            {
                if (iap.canBePurchasedMultipleTimes || !PlayerStats.instance.purchasedIAPs.Contains(iap.ident))
                {
                    // NOTE: Only show limited time offers if they still have time left.
                    if (iap.isLimitedTimeOffer && iap.GetRemainingLimitedOfferTime().TotalSeconds <= 0 && !iap.IsLimitedTimeOfferLastChance())
                        continue;

                    // Reached by offers that are not limited-time, still have time left, or are in
                    // their last-chance state.
                    availableIAPs.Add(iap);
                }
            }
        }

        return availableIAPs;
    }

    public List<IAPData> GetAvailableGoldIAPs()
    {
        // Filters the already available IAPs, so the unlock, purchase and time checks apply here
        // too. GetAvailableMoneyIAPs does the same for the Money type.
        var availableIAPs = GetAvailableIAPs();
        var availableGoldIAPs = new List<IAPData>();

        for (int i = 0; i < availableIAPs.Count; i++)
        {
            var iap = availableIAPs[i];
            if (iap.iapType == IAPData.Type.Gold)
                availableGoldIAPs.Add(iap);
        }

        return availableGoldIAPs;
    }

    public List<IAPData> GetAvailableMoneyIAPs()
    {
        var availableIAPs = GetAvailableIAPs();
        var availableMoneyIAPs = new List<IAPData>();

        for (int i = 0; i < availableIAPs.Count; i++)
        {
            var iap = availableIAPs[i];
            if (iap.iapType == IAPData.Type.Money)
                availableMoneyIAPs.Add(iap);
        }

        return availableMoneyIAPs;
    }

    public List<IAPData> GetAvailableIAPsIncludingItem(PlayerItemData item)
    {
        var availableIAPs = GetAvailableIAPs();
        var availableIAPsWithItem = new List<IAPData>();

        for (int i = 0; i < availableIAPs.Count; i++)
        {
            var iap = availableIAPs[i];
            // Only Pack IAPs are checked. Each IAP is added at most once, because the inner loop
            // stops at its first blueprint whose playerItem is the given item.
            if (iap.iapType == IAPData.Type.Pack)
            {
                for (int j = 0; j < iap.pack.blueprints.Count; j++)
                {
                    if (iap.pack.blueprints[j].playerItem == item)
                    {
                        availableIAPsWithItem.Add(iap);
                        break;
                    }
                }
            }
        }

        return availableIAPsWithItem;
    }
}
