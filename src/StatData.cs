/*
 * Describes one character stat as an editor-created asset: its type, localization keys, icon and
 * how a numeric value is displayed. Names and descriptions are looked up through the localization
 * manager at call time.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using SmartLocalization;

[CreateAssetMenu(menuName = "Data/Stat", fileName = "Stat", order = 1)]
public class StatData : ScriptableObject
{
    public enum Type
    {
        Health = 10,
        Armor = 20,
        FirePower = 30,
        FireShootsPerMinute = 40,
        FireRange = 50,
        MagSize = 60,
        Speed = 70,
        GrenadePower = 75,
        NumGrenades = 80,
        Luck = 90,
        CriticalChance = 100,
    }

    public Type type;

    public string keyName;
    public string keyDescription;
    public string editorName;

    public Sprite icon;
    public bool isPercentage = false;
    public bool isAdditive = false;

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue( keyName );
    }

    public string GetLocalizedDescription()
    {
        return LanguageManager.Instance.GetTextValue( keyDescription );
    }

    /// <summary>
    /// A FireShootsPerMinute value of 2 or less shows "N/A". Otherwise a plus prefix appears only
    /// when the stat is additive and the caller asks for it, and a percent suffix when isPercentage
    /// is set: 15 on an additive percentage stat with showAsAdditive gives "+15%".
    /// </summary>
    public string GetFormattedValue( int value, bool showAsAdditive )
    {
        bool custom = false;

        if ( type == Type.FireShootsPerMinute && value <= 2 )
        {
            custom = true;
        }

        if ( custom )
        {
            return "N/A";
        }
        else
        {
            string additive = ( isAdditive && showAsAdditive ) ? "+" : string.Empty;
            string perc = ( isPercentage ? "%" : string.Empty );
            return ( additive + value.ToString() + perc );
        }
    }
}
