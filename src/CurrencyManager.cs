using System;
using UnityEngine;

/// <summary>
/// Reads and changes the player's currencies, which live in PlayerStats, and tells everyone
/// through EventManager.onCurrencyChanged. A spend never takes more than the player holds. It also
/// refills energy over time, one unit every energyReloadMinutes while below the maximum; the time
/// of the next unit is kept as a PlayerStats date trigger, so the refill goes on while the game is
/// closed.
/// </summary>
public class CurrencyManager : MonoBehaviour
{
    private const string _keyTimeTriggerEnergyReload = "EnergyReload";

    public static CurrencyManager instance = null;

    public int energyReloadMinutes = 20;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Update()
    {
        if (PlayerStats.instance.isInitialized)
        {
            CheckEnergyReload();
        }
    }

    public int GetCurrency(CurrencyData.Type type)
    {
        PlayerStats stats = PlayerStats.instance;
        switch (type)
        {
            case CurrencyData.Type.Money: return stats.currencyMoney;
            case CurrencyData.Type.Gold: return stats.currencyGold;
            case CurrencyData.Type.Energy: return stats.currencyEnergy;
            case CurrencyData.Type.Experience: return stats.currencyExperience;
            case CurrencyData.Type.Scrap: return stats.currencyScrap;
        }
        return 0;
    }

    /// <summary>
    /// Only energy has a maximum; the other currencies have no limit.
    /// </summary>
    public int GetMaxCurrency(CurrencyData.Type type)
    {
        if (type == CurrencyData.Type.Energy)
        {
            return PlayerStats.instance.maxEnergy;
        }
        return int.MaxValue;
    }

    public bool IsEnoughCurrencyAvailable(CurrencyData.Type type, int quantity)
    {
        return GetCurrency(type) >= quantity;
    }

    /// <summary>
    /// Adds the quantity (a negative one takes it away). What is gained also counts in the
    /// currency's total ever earned (the Accum fields); energy has no total and may go above its
    /// maximum.
    /// </summary>
    public void AddCurrency(CurrencyData.Type type, int quantity)
    {
        PlayerStats stats = PlayerStats.instance;
        int gained = Mathf.Max(0, quantity);
        switch (type)
        {
            case CurrencyData.Type.Money:
                stats.currencyMoney += quantity;
                stats.currencyMoneyAccum += gained;
                break;
            case CurrencyData.Type.Gold:
                stats.currencyGold += quantity;
                stats.currencyGoldAccum += gained;
                break;
            case CurrencyData.Type.Energy:
                stats.currencyEnergy += quantity;
                break;
            case CurrencyData.Type.Experience:
                stats.currencyExperience += quantity;
                stats.currencyExperienceAccum += gained;
                break;
            case CurrencyData.Type.Scrap:
                stats.currencyScrap += quantity;
                stats.currencyScrapAccum += gained;
                break;
        }
        EventManager.instance.onCurrencyChanged.Invoke(type);
    }

    /// <summary>
    /// Takes the quantity away only if the player holds that much; otherwise nothing changes and
    /// false is returned.
    /// </summary>
    public bool SpendCurrency(CurrencyData.Type type, int quantity)
    {
        if (!IsEnoughCurrencyAvailable(type, quantity))
        {
            return false;
        }
        AddCurrency(type, -quantity);
        return true;
    }

    /// <summary>
    /// Spends as above and reports the result to the spender through DidSpend.
    /// </summary>
    public bool SpendCurrency(ICurrencySpender spender, CurrencyData.Type type, int quantity)
    {
        bool success = SpendCurrency(type, quantity);
        spender.DidSpend(success);
        return success;
    }

    public bool SpendCurrency(ICurrencySpender spender, CurrencyPrice price)
    {
        return SpendCurrency(spender, price.currency, price.quantity);
    }

    /// <summary>
    /// Buys a currency with gold: spends goldQuantity gold and adds goldQuantity times the bought
    /// currency's goldConversion. Example: 5 gold for money at 100 per gold gives 500 money. Without
    /// enough gold nothing changes and false is returned.
    /// </summary>
    public bool TradeCurrency(CurrencyData.Type type, int goldQuantity)
    {
        CurrencyData currency = InventoryData.instance.GetCurrencyByType(type);
        if (!SpendCurrency(CurrencyData.Type.Gold, goldQuantity))
        {
            return false;
        }
        AddCurrency(type, goldQuantity * currency.goldConversion);
        return true;
    }

    /// <summary>
    /// Time left for the next energy unit; zero when energy is full.
    /// </summary>
    public TimeSpan GetRemainingTimeForNextEnergyReload()
    {
        return PlayerStats.instance.GetRemainingTimeForTrigger(_keyTimeTriggerEnergyReload);
    }

    /// <summary>
    /// Below the maximum, the next unit is due energyReloadMinutes after the last one (or after
    /// energy first drops). When the trigger is reached, one unit is added for it and one for each
    /// whole period passed since, never above the maximum. At the maximum the trigger is removed.
    /// </summary>
    private void CheckEnergyReload()
    {
        PlayerStats stats = PlayerStats.instance;
        if (stats.currencyEnergy >= stats.maxEnergy)
        {
            stats.RemoveDateTrigger(_keyTimeTriggerEnergyReload);
            return;
        }

        DateTime reloadDate;
        if (!stats.GetDateTrigger(_keyTimeTriggerEnergyReload, out reloadDate))
        {
            stats.SetTriggerAddingMinutes(_keyTimeTriggerEnergyReload, energyReloadMinutes);
            return;
        }

        if (stats.IsDateTriggerReached(_keyTimeTriggerEnergyReload))
        {
            int periods = 1 + (int)((DateTime.Now - reloadDate).TotalMinutes / energyReloadMinutes);
            AddCurrency(CurrencyData.Type.Energy, Mathf.Min(periods, stats.maxEnergy - stats.currencyEnergy));
            if (stats.currencyEnergy >= stats.maxEnergy)
            {
                stats.RemoveDateTrigger(_keyTimeTriggerEnergyReload);
            }
            else
            {
                stats.SetDateTrigger(_keyTimeTriggerEnergyReload, reloadDate.AddMinutes(periods * energyReloadMinutes));
            }
        }
    }
}
