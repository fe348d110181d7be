/*
 * Asset describing one in-app purchase offer: store product ids per platform, unlock level, the
 * reward, and an optional limited-time window. The reward is either an amount of money or gold, or
 * a pack of money, gold and blueprints. Purchase history and offer deadlines are read from
 * PlayerStats using ident, so each offer's ident has to be distinct.
 */
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

[CreateAssetMenu(fileName = "IAP", menuName = "Data/IAP", order = 1)]
public class IAPData : ScriptableObject
{
    [System.Serializable]
	public class Pack
	{
        public int money = 0;
        public int gold = 0;
        public List<Blueprint> blueprints = new List<Blueprint>();
	}

    public enum Type
    {
        Money = 5,
        Gold = 10,
        Pack = 20
    }

    public string ident;
    public string iosProductId;
    public string androidProductId;
    
    public string keyName; 

    public int playerLevelToUnlock = 0;

    public Transform iconPrefab;

    public bool isLimitedTimeOffer;
    [ConditionalHide("isLimitedTimeOffer", true)]
    public int limitedTimeOfferDuration;

    public Type iapType;
    /// <summary>
    /// Value and bonus apply only to Money and Gold offers.
    /// </summary>
    [ConditionalHide("iapType", (int)Type.Gold, (int)Type.Money, true)] // Money & Gold
    public int value;
    [ConditionalHide("iapType", (int)Type.Gold, (int)Type.Money, true)] // Money & Gold
    public int oneTimeBonusValue;
    public bool canBePurchasedMultipleTimes = true;
    [ConditionalHide("iapType", (int)Type.Pack, true)] // Pack
    public Pack pack = new Pack();

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue(keyName);
    }

    public bool IsUnlocked()
    {
        // Zero means there is no level requirement, and it is checked before PlayerStats is read.
        return (playerLevelToUnlock == 0 || PlayerStats.instance.level >= playerLevelToUnlock);
    }

    public System.TimeSpan GetRemainingLimitedOfferTime()
    {
        // Offers that are not limited, or whose duration is zero or less, report zero remaining
        // time.
        return (isLimitedTimeOffer && limitedTimeOfferDuration > 0) ? PlayerStats.instance.GetRemainingTimeForTrigger(ident) : new System.TimeSpan(0);
    }

    public bool IsLimitedTimeOfferLastChance()
    {
        // True only when the timer has run out but its trigger still exists, meaning it was
        // started and not yet cleared by RemoveLimitedOfferTime; an offer whose timer was never
        // started has no trigger and returns false.
        return (GetRemainingLimitedOfferTime().TotalSeconds <= 0 && PlayerStats.instance.ExistsDateTrigger(ident));
    }

    public void ResetLimitedOfferTime()
    {
        if (isLimitedTimeOffer && limitedTimeOfferDuration > 0)
        {
            // The duration is in seconds here, while the crate intervals use minutes.
            PlayerStats.instance.SetTriggerAddingSeconds(ident, limitedTimeOfferDuration);
        }
    }

    public void RemoveLimitedOfferTime()
    {
        PlayerStats.instance.RemoveDateTrigger(ident);
    }

    public int GetValueIncludingOneTimeBonusIfAvailable()
    {
        // The bonus applies only until the first purchase: a value of 100 with a bonus of 50 gives
        // 150 before this ident is bought and 100 afterwards.
        return value + (HasBeenPurchasedBefore() ? 0 : oneTimeBonusValue);
    }

    public bool HasBeenPurchasedBefore()
    {
        return PlayerStats.instance.purchasedIAPs.Contains(ident);
    }
}
