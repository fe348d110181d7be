using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

/// <summary>
/// A player level: the experience needed to reach it from the level before, and what reaching it
/// pays.
/// </summary>
[CreateAssetMenu(fileName = "Range", menuName = "Data/Range", order = 1)]
public class RangeData : ScriptableObject
{
    public int level;
    public int experience;
    public string keyName;
    public Sprite icon;
    public List<CurrencyPrice> currencyRewards = new List<CurrencyPrice>();

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue(keyName);
    }
}
