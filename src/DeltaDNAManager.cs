/*
 * Turns game moments into analytics events. Each public method builds a GameEvent with a fixed
 * event name and its parameters, then passes it to Record, the one place that hands events to
 * DDNA.Instance. AddItem and AddVirtualCurrency add shared groups of parameters and return the
 * same event, so calls chain. BlueprintsToString and BlueprintToString flatten reward cards into
 * text. SendFTUE is the only method that also writes state, the PlayerPrefs key that
 * GetLastFTUEStep reads back.
 */
using System.Collections.Generic;
using DeltaDNA;
using UnityEngine;

/// <summary>
/// The game's analytics: each Send call records one event through the DeltaDNA SDK. The first-time
/// user experience (FTUE) is a funnel of named steps; the last step sent is kept in PlayerPrefs,
/// so it survives the game being closed.
/// </summary>
public static class DeltaDNAManager
{
    /// <summary>
    /// Screens are sent by their enum names through ToString, so renaming a member changes the
    /// value recorded.
    /// </summary>
    public enum Screen
    {
        Game,
        PauseGame
    }

    public enum AdType
    {
        VideoReward
    }

    /// <summary>
    /// AdReward values also go out by their enum names in adSuccess events.
    /// </summary>
    public enum AdReward
    {
        FillEnergy,
        DoubleProfitsCampaign,
        ClassicCrateBlueprints
    }

    private const string _keyLastFTUEStep = "DeltaDNALastFTUEStep";

    #region FTUE

    public static void SendFTUE(string step)
    {
        // The event is recorded before the step is stored.
        Record(new GameEvent("ftueStep").AddParam("step", step));
        PlayerPrefs.SetString(_keyLastFTUEStep, step);
        // Writes the step to disk at once, so it is kept even if the game stops before PlayerPrefs
        // would otherwise be saved.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The last step given to SendFTUE, or an empty string before the first one.
    /// </summary>
    public static string GetLastFTUEStep()
    {
        return PlayerPrefs.GetString(_keyLastFTUEStep, string.Empty);
    }

    public static void SendFTUELevelEnter(int stage)
    {
        SendFTUELevel("Enter", stage);
    }

    public static void SendFTUELevelStart(int stage)
    {
        SendFTUELevel("Start", stage);
    }

    public static void SendFTUELevelMid(int stage)
    {
        SendFTUELevel("Mid", stage);
    }

    public static void SendFTUELevelCompleted(int stage)
    {
        SendFTUELevel("Completed", stage);
    }

    public static void SendFTUELevelContinue(int stage)
    {
        SendFTUELevel("Continue", stage);
    }

    public static void SendFTUELevelProgress(int stage)
    {
        SendFTUELevel("Progress", stage);
    }

    public static void SendFTUERewardContinue(int stage)
    {
        SendFTUELevel("RewardContinue", stage);
    }

    public static void SendFTUERewardEnd(int stage)
    {
        SendFTUELevel("RewardEnd", stage);
    }

    public static void SendFTUEShowRegion1(int stage)
    {
        SendFTUELevel("ShowRegion1", stage);
    }

    public static void SendFTUETutorialLevelTimeout(int stage)
    {
        SendFTUELevel("TutorialLevelTimeout", stage);
    }

    /// <summary>
    /// Steps of the first region's stages; they do not change the last FTUE step.
    /// </summary>
    private static void SendFTUELevel(string action, int stage)
    {
        // Every level step is one "ftueLevel" event told apart by its action; for example,
        // SendFTUELevelMid(2) records action "Mid" and stage 2.
        Record(new GameEvent("ftueLevel").AddParam("action", action).AddParam("stage", stage));
    }

    #endregion

    #region Navigation

    public static void SendScreenChangeEvent(Screen screen)
    {
        Record(new GameEvent("screenChange").AddParam("screen", screen.ToString()));
    }

    public static void SendUseGUIEvent(string element)
    {
        Record(new GameEvent("useGUI").AddParam("element", element));
    }

    #endregion

    #region Missions

    public static void SendMissionStartedEvent()
    {
        Record(new GameEvent("missionStarted"));
    }

    public static void SendMissionCompletedEvent(VirtualCurrency reward)
    {
        // The reward goes in as the "reward" group: rewardMoney, rewardGold, rewardScrap and
        // rewardBlueprints.
        Record(AddVirtualCurrency(new GameEvent("missionCompleted"), "reward", reward));
    }

    public static void SendMissionFailedEvent()
    {
        Record(new GameEvent("missionFailed"));
    }

    public static void SendMissionAbandonEvent()
    {
        Record(new GameEvent("missionAbandoned"));
    }

    public static void SendMissionRewardEvent(List<Blueprint> blueprints)
    {
        Record(new GameEvent("missionReward").AddParam("blueprints", BlueprintsToString(blueprints)));
    }

    public static void SendLevelUpEvent(VirtualCurrency reward)
    {
        // The level sent is whatever PlayerStats holds at the moment of the call.
        Record(AddVirtualCurrency(new GameEvent("levelUp").AddParam("level", PlayerStats.instance.level), "reward", reward));
    }

    #endregion

    #region Items and blueprints

    public static void SendEquipItemEvent(PlayerItemData item)
    {
        Record(AddItem(new GameEvent("equipItem"), item));
    }

    public static void SendUnlockedItemEvent(PlayerItemData item)
    {
        Record(AddItem(new GameEvent("unlockItem"), item));
    }

    public static void SendUpgradeItemEvent(PlayerItemData item, VirtualCurrency price)
    {
        // The item's two parameters come first, then the price group (priceMoney, priceGold,
        // priceScrap, priceBlueprints).
        Record(AddVirtualCurrency(AddItem(new GameEvent("upgradeItem"), item), "price", price));
    }

    public static void SendFreeBlueprintEvent(Blueprint blueprint)
    {
        Record(new GameEvent("freeBlueprint").AddParam("blueprints", BlueprintToString(blueprint)));
    }

    public static void SendBlackMarketBlueprintPurchaseEvent(Blueprint blueprint, VirtualCurrency price)
    {
        Record(AddVirtualCurrency(new GameEvent("blackMarketPurchase").AddParam("blueprints", BlueprintToString(blueprint)), "price", price));
    }

    public static void SendCrateOpeningEvent(CrateData.Type crateType, VirtualCurrency loot, VirtualCurrency price, bool isVideo)
    {
        // crateType goes out as its enum name and isVideo as a boolean parameter.
        GameEvent gameEvent = new GameEvent("crateOpening").AddParam("crateType", crateType.ToString()).AddParam("isVideo", isVideo);
        // Adds the loot group and then the price group, so one event carries both lootMoney and
        // priceMoney.
        Record(AddVirtualCurrency(AddVirtualCurrency(gameEvent, "loot", loot), "price", price));
    }

    #endregion

    #region Purchases and ads

    public static void SendIAPPurchaseEvent(string productID, VirtualCurrency received, RealCurrency paid)
    {
        GameEvent gameEvent = new GameEvent("iapPurchase").AddParam("productID", productID);
        // With no paid amount, the event has no real currency parameters; the received group is
        // still added.
        if (paid != null)
        {
            gameEvent.AddParam("realCurrencyType", paid.realCurrencyType).AddParam("realCurrencyAmount", paid.realCurrencyAmount);
        }
        Record(AddVirtualCurrency(gameEvent, "received", received));
    }

    public static void SendAdSuccessEvent(AdType adType, AdReward adReward, VirtualCurrency reward)
    {
        GameEvent gameEvent = new GameEvent("adSuccess").AddParam("adType", adType.ToString()).AddParam("adReward", adReward.ToString());
        Record(AddVirtualCurrency(gameEvent, "reward", reward));
    }

    #endregion

    private static void Record(GameEvent gameEvent)
    {
        // Changes to how every event is sent belong here, since each Send method ends in this
        // call.
        DDNA.Instance.RecordEvent(gameEvent);
    }

    private static GameEvent AddItem(GameEvent gameEvent, PlayerItemData item)
    {
        // Describes the item by the DeltaDNA type and name that PlayerItemData gives, not by its
        // ident.
        return gameEvent.AddParam("itemType", item.GetDeltaDNAType()).AddParam("itemName", item.GetDeltaDNAName());
    }

    /// <summary>
    /// Adds the amounts as "prefixMoney", "prefixGold", "prefixScrap" and "prefixBlueprints".
    /// </summary>
    private static GameEvent AddVirtualCurrency(GameEvent gameEvent, string prefix, VirtualCurrency currency)
    {
        // Each AddParam returns the event, which lets the four amounts chain; the blueprint cards
        // become one comma-separated string.
        return gameEvent.AddParam(prefix + "Money", currency.money)
            .AddParam(prefix + "Gold", currency.gold)
            .AddParam(prefix + "Scrap", currency.scrap)
            .AddParam(prefix + "Blueprints", BlueprintsToString(currency.blueprints));
    }

    /// <summary>
    /// Example: "rifle x3,Money x100"; no blueprints gives an empty string.
    /// </summary>
    private static string BlueprintsToString(List<Blueprint> blueprints)
    {
        // A null list gives an empty string here; an empty list also gives one, because
        // string.Join gets no names.
        if (blueprints == null)
        {
            return string.Empty;
        }
        List<string> names = new List<string>();
        for (int i = 0; i < blueprints.Count; i++)
        {
            names.Add(BlueprintToString(blueprints[i]));
        }
        // Cards keep their list order; for example, two cards give "rifle x3,Money x100".
        return string.Join(",", names.ToArray());
    }

    private static string BlueprintToString(Blueprint blueprint)
    {
        // An item card uses the item's DeltaDNA name and a currency card uses its enum name, so a
        // card of 100 money gives "Money x100".
        string name = (blueprint.blueprintType == Blueprint.Type.PlayerItem) ? blueprint.playerItem.GetDeltaDNAName() : blueprint.currency.ToString();
        return name + " x" + blueprint.quantity;
    }
}
