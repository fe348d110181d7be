using System;
using SmartLocalization;
using UnityEngine;

[CreateAssetMenu(fileName = "Weapon", menuName = "Data/Mambo/Item/Weapon", order = 1)]
public class WeaponData : PlayerItemData
{
    public enum Category
    {
        Pistol = 10,
        Shotgun = 20,
        FlameThrower = 30,
        RocketLauncher = 40
    }

    public enum FireAction
    {
        SemiAutomatic = 10,
        Automatic = 20,
        Pump = 30
    }

    public Category category;
    public FireAction fireAction;
    public AmmoData ammo;

    /// <summary>
    /// Scales the distance from the body at which shots start.
    /// </summary>
    public float sourceOffset = 1f;

    public override Type GetItemType()
    {
        return PlayerItemData.Type.Weapon;
    }

    /// <summary>
    /// Takes "Weapon" out of the ident and lowercases the first character, like the other items.
    /// </summary>
    public override string GetDeltaDNAName()
    {
        string result = this.ident.Replace("Weapon", string.Empty);
        result = char.ToLowerInvariant(result[0]) + result.Substring(1);
        return result;
    }

    public override string GetDeltaDNAType()
    {
        return "ARMA";
    }

    /// <summary>
    /// Damage per second at a level: fire power times shots per second times the shots of one
    /// round. Example: power 10 at 120 per minute with 1 shot gives 20.
    /// </summary>
    public int GetDPS(int level)
    {
        PlayerItemLevelStats stats = GetStats(level);
        int shots = (ammo != null) ? ammo.shots : 1;
        return Mathf.RoundToInt(stats.firePower.value * stats.fireShootsPerMinute.value * shots / 60f);
    }

    public int GetCurrentDPS()
    {
        return GetDPS(GetProgress().level);
    }

    /// <summary>
    /// At maxLevel the next DPS is the current one.
    /// </summary>
    public int GetNextDPS()
    {
        return GetDPS(Mathf.Min(GetProgress().level + 1, maxLevel));
    }

    public int GetMaxDPS()
    {
        return GetDPS(maxLevel);
    }

    /// <summary>
    /// Example: FireAction.Pump reads the key "FireActionPump".
    /// </summary>
    public string GetFireActionLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue("FireAction" + fireAction.ToString());
    }

    public Color GetFireActionTextColor()
    {
        switch (fireAction)
        {
            case FireAction.Automatic: return new Color(1f, 0.5f, 0f);
            case FireAction.Pump: return new Color(0.3f, 0.7f, 1f);
            default: return Color.white;
        }
    }
}
