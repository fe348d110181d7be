using System;
using UnityEngine;

/// <summary>
/// A reward card: some blueprints of an item, or some currency. Collecting it adds it to the
/// profile; blueprints an item can no longer use become one scrap each.
/// </summary>
[Serializable]
public class Blueprint
{
    public enum Type
    {
        PlayerItem = 10,
        Currency = 20
    }

    public Type blueprintType;
    public PlayerItemData playerItem;
    public CurrencyData.Type currency;
    public int quantity;

    /// <summary>
    /// Turns every blueprint of the card into scraps, even if the item could still use them.
    /// </summary>
    [NonSerialized]
    public bool forceCollectScaps;

    [NonSerialized]
    public bool isRewardCollected;

    [NonSerialized]
    private int _scrapRewardCollected;

    public static Blueprint CreateCurrencyBlueprint(CurrencyData.Type currency, int quantity)
    {
        Blueprint blueprint = new Blueprint();
        blueprint.blueprintType = Type.Currency;
        blueprint.currency = currency;
        blueprint.quantity = quantity;
        return blueprint;
    }

    public static Blueprint CreatePlayerItemBlueprint(PlayerItemData playerItem, int quantity)
    {
        Blueprint blueprint = new Blueprint();
        blueprint.blueprintType = Type.PlayerItem;
        blueprint.playerItem = playerItem;
        blueprint.quantity = quantity;
        return blueprint;
    }

    /// <summary>
    /// Pays the card once; later calls do nothing. Example: 5 blueprints for an item 3 short of
    /// its max level add 3 blueprints and 2 scraps.
    /// </summary>
    public void CollectReward()
    {
        if (isRewardCollected)
        {
            return;
        }
        isRewardCollected = true;

        if (blueprintType == Type.Currency)
        {
            CurrencyManager.instance.AddCurrency(currency, quantity);
        }
        else
        {
            int usable = forceCollectScaps ? 0 : Mathf.Min(quantity, playerItem.GetRemainingBlueprintsForMaxUpgrade());
            playerItem.GetProgress().AddBlueprints(usable);
            _scrapRewardCollected = quantity - usable;
            if (_scrapRewardCollected > 0)
            {
                CurrencyManager.instance.AddCurrency(CurrencyData.Type.Scrap, _scrapRewardCollected);
            }
        }

        EventManager.instance.onBlueprintRewardCollected.Invoke(this);
    }

    /// <summary>
    /// Scraps the card gave when collected; 0 before.
    /// </summary>
    public int GetScrapRewardCollected()
    {
        return _scrapRewardCollected;
    }
}
