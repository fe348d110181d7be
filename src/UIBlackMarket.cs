using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Black market menu: the six daily blueprint offers, one per tile, and the time left until they
/// are replaced. It opens at player level unlockLevel.
/// </summary>
public class UIBlackMarket : UIMenu
{
    public static int unlockLevel = 5;

    public List<UIBlueprintShopItem> shopItems = new List<UIBlueprintShopItem>();
    public Text textRefreshTime;

    public static bool IsUnlocked()
    {
        return PlayerStats.instance.level >= unlockLevel;
    }

    void OnEnable()
    {
        EventManager.instance.onBlackMarketBlueprintBoughtEvent.AddListener(OnBlackMarketBlueprintBought);
        // Opening the black market ends its tutorial.
        PlayerStats.instance.showBlackMarketTutorial = false;
        PlayerStats.instance.Save(false);
        UpdateInfo();
    }

    void OnDisable()
    {
        EventManager.instance.onBlackMarketBlueprintBoughtEvent.RemoveListener(OnBlackMarketBlueprintBought);
    }

    /// <summary>
    /// Refreshed every frame: when the countdown runs out the offers are replaced and saved.
    /// </summary>
    void Update()
    {
        if (PlayerStats.instance.CheckBlackMarketBlueprintsRefresh())
        {
            PlayerStats.instance.Save(false);
            UpdateInfo();
        }

        TimeSpan remainingTime = PlayerStats.instance.GetRemainingTimeForRefreshingBlackMarketBlueprints();
        textRefreshTime.text = new TimeSpan(remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds).ToString();
    }

    void UpdateInfo()
    {
        List<PlayerStats.BlackMarketBlueprint> offers = PlayerStats.instance.blackMarketBlueprints;
        for (int i = 0; i < shopItems.Count; i++)
        {
            UIBlueprintShopItem shopItem = shopItems[i];
            shopItem.gameObject.SetActive(i < offers.Count);
            if (i < offers.Count)
            {
                shopItem.blackMarketBlueprint = offers[i];
                shopItem.UpdateInfo();
            }
        }
    }

    void OnBlackMarketBlueprintBought(PlayerStats.BlackMarketBlueprint blackMarketBlueprint)
    {
        UpdateInfo();
    }
}
