/*
 * Asset describing one crate tier: unlock level, loot rarity bounds, blueprint count, price and
 * visuals, plus timers for free and video-reward openings. The timer state lives in PlayerStats
 * under freeCrateKey and videoCrateKey; this class only reads remaining times from those triggers
 * and re-arms them with its intervals. A free crate counts as available once it is unlocked, has a
 * positive interval and its timer has run out. A video crate additionally needs today's openings
 * to be below videoCrateNumVideosPerDay. After a crate is granted, the matching Reset method
 * re-arms its trigger with the interval in minutes.
 */
using UnityEngine;
using SmartLocalization;

[CreateAssetMenu(fileName = "Crate", menuName = "Data/Crate", order = 1)]
public class CrateData : ScriptableObject
{
    public enum Type
    {
        Classic = 10,
        Premium = 20,
        Epic = 30
    }

    public string ident;
    public Type type;
    public string keyName;

    public int playerLevelToUnlock;

    public int numBlueprints;

    public RarityData.Type minRarityLoot = RarityData.Type.Common;
    public RarityData.Type maxRarityLoot = RarityData.Type.Common;
    public RarityData.Type rarityGuaranteed;

    public int freeCrateIntervalInMinutes;
    public string freeCrateKey;
    public int videoCrateIntervalInMinutes;
    public int videoCrateNumVideosPerDay;
    public string videoCrateKey;

    public Sprite sprite;
    public Transform preview;
    public Transform opening;
    public Color textColor;

    public CurrencyPrice price;

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue(keyName);
    }

    public bool IsFreeCrateAvailable()
    {
        // An interval of zero or less disables free crates, and GetRemainingTimeForNextFreeCrate
        // then returns zero, so this interval check is what keeps a disabled crate from reading as
        // available.
        return (IsUnlocked() && freeCrateIntervalInMinutes > 0 && GetRemainingTimeForNextFreeCrate().TotalSeconds <= 0);
    }

    public System.TimeSpan GetRemainingTimeForNextFreeCrate()
    {
        return (freeCrateIntervalInMinutes > 0) ? PlayerStats.instance.GetRemainingTimeForTrigger(freeCrateKey) : new System.TimeSpan(0);
    }

    public void ResetTimeForNextFreeCrate()
    {
        PlayerStats.instance.SetTriggerAddingMinutes(freeCrateKey, freeCrateIntervalInMinutes);
    }

    public bool IsVideoCrateAllowedToday()
    {
        return IsUnlocked() && videoCrateIntervalInMinutes > 0 && GetVideoCrateOpenings() < videoCrateNumVideosPerDay;
    }

    public bool IsVideoCrateAvailable()
    {
        return IsVideoCrateAllowedToday() && (GetRemainingTimeForNextVideoCrate().TotalSeconds <= 0);
    }

    public System.TimeSpan GetRemainingTimeForNextVideoCrate()
    {
        // Once the daily quota is used up, the wait reported is the time until the opening counter
        // resets rather than the per-video trigger; for example, with 3 videos per day and 3
        // openings, the daily reset time is returned.
        if (videoCrateIntervalInMinutes > 0)
        {
            if (GetVideoCrateOpenings() < videoCrateNumVideosPerDay)
            {
                return PlayerStats.instance.GetRemainingTimeForTrigger(videoCrateKey);
            }
            else
            {
                return PlayerStats.instance.GetRemainingTimeForResettingCrateOpenings();
            }
        }
        else
        {
            return new System.TimeSpan(0);
        }
    }

    public void ResetTimeForNextVideoCrate()
    {
        PlayerStats.instance.SetTriggerAddingMinutes(videoCrateKey, videoCrateIntervalInMinutes);
    }

    public int GetVideoCrateOpenings()
    {
        return PlayerStats.instance.GetNumVideoCrateOpenings(type);
    }

    public bool IsUnlocked()
    {
        // A level equal to the threshold counts as unlocked, e.g. level 5 with playerLevelToUnlock
        // 5.
        return PlayerStats.instance.level >= playerLevelToUnlock;
    }
}
