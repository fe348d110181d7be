using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rolls the blueprints of one crate: one blueprint of an item the player's level allows, with a
/// rarity in the crate's range.
/// </summary>
public class CrateLoot
{
    /// <summary>
    /// When false, an item already rolled by this loot is not rolled again while others remain.
    /// </summary>
    public bool allowRepeatedItems = true;

    private CrateData _crate;
    private List<PlayerItemData> _lootedItems = new List<PlayerItemData>();

    public CrateLoot(CrateData crate)
    {
        _crate = crate;
    }

    /// <summary>
    /// Items unlocked by the player's level whose rarity lies between the crate's min and max.
    /// </summary>
    public List<PlayerItemData> GetAvailableItemList()
    {
        List<PlayerItemData> available = new List<PlayerItemData>();
        List<PlayerItemData> allItems = InventoryData.instance.GetAllPlayerItems();
        int playerLevel = PlayerStats.instance.level;
        for (int i = 0; i < allItems.Count; i++)
        {
            PlayerItemData item = allItems[i];
            if (playerLevel >= item.playerLevelToUnlock && item.rarity >= _crate.minRarityLoot && item.rarity <= _crate.maxRarityLoot)
            {
                available.Add(item);
            }
        }
        return available;
    }

    public Blueprint lootBlueprint()
    {
        return lootBlueprint(_crate.minRarityLoot);
    }

    /// <summary>
    /// One blueprint of a random available item of at least minRarity. If none is that rare, any
    /// available item may come out; null when the crate has no available item at all.
    /// </summary>
    public Blueprint lootBlueprint(RarityData.Type minRarity)
    {
        List<PlayerItemData> available = GetAvailableItemList();
        List<PlayerItemData> candidates = available.FindAll(x => x.rarity >= minRarity);
        if (candidates.Count == 0)
        {
            candidates = available;
        }
        if (!allowRepeatedItems)
        {
            List<PlayerItemData> notLooted = candidates.FindAll(x => !_lootedItems.Contains(x));
            if (notLooted.Count > 0)
            {
                candidates = notLooted;
            }
        }
        if (candidates.Count == 0)
        {
            return null;
        }

        PlayerItemData item = candidates[Random.Range(0, candidates.Count)];
        _lootedItems.Add(item);
        return Blueprint.CreatePlayerItemBlueprint(item, 1);
    }
}
