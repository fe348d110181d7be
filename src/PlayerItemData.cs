using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// Base of every item the player equips. Stats are kept per level, from minLevel up to maxLevel;
/// the blueprints of a level are what it costs to reach it (at minLevel, to unlock the item).
/// </summary>
public abstract class PlayerItemData : ScriptableObject
{
    public enum Type
    {
        Head = 10,
        Glasses = 20,
        Trunk = 30,
        Armor = 40,
        Bandana = 50,
        Legs = 60,
        Boots = 70,
        Weapon = 80,
        Grenade = 90
    }

    [Serializable]
    public class PlayerItemStatValue
    {
        public StatData.Type statType;
        public int value;

        public PlayerItemStatValue()
        {
        }

        public PlayerItemStatValue(StatData.Type statType, int value)
        {
            this.statType = statType;
            this.value = value;
        }
    }

    /// <summary>
    /// One level of an item: what reaching it costs and the value of every stat there.
    /// </summary>
    [Serializable]
    public class PlayerItemLevelStats
    {
        public int blueprints;
        public CurrencyPrice upgradePrice = new CurrencyPrice();

        public PlayerItemStatValue health = new PlayerItemStatValue(StatData.Type.Health, 0);
        public PlayerItemStatValue armor = new PlayerItemStatValue(StatData.Type.Armor, 0);
        public PlayerItemStatValue firePower = new PlayerItemStatValue(StatData.Type.FirePower, 0);
        public PlayerItemStatValue fireShootsPerMinute = new PlayerItemStatValue(StatData.Type.FireShootsPerMinute, 0);
        public PlayerItemStatValue fireRange = new PlayerItemStatValue(StatData.Type.FireRange, 0);
        public PlayerItemStatValue magSize = new PlayerItemStatValue(StatData.Type.MagSize, 0);
        public PlayerItemStatValue speed = new PlayerItemStatValue(StatData.Type.Speed, 0);
        public PlayerItemStatValue grenadePower = new PlayerItemStatValue(StatData.Type.GrenadePower, 0);
        public PlayerItemStatValue numGrenades = new PlayerItemStatValue(StatData.Type.NumGrenades, 0);
        public PlayerItemStatValue luck = new PlayerItemStatValue(StatData.Type.Luck, 0);
        public PlayerItemStatValue criticalChance = new PlayerItemStatValue(StatData.Type.CriticalChance, 0);

        /// <summary>
        /// The stat fields themselves, one per stat type, so changing an entry changes the field.
        /// </summary>
        public PlayerItemStatValue[] stats
        {
            get
            {
                return new PlayerItemStatValue[] { health, armor, firePower, fireShootsPerMinute, fireRange, magSize, speed, grenadePower, numGrenades, luck, criticalChance };
            }
        }

        public PlayerItemStatValue GetStatByType(StatData.Type type)
        {
            switch (type)
            {
                case StatData.Type.Health: return health;
                case StatData.Type.Armor: return armor;
                case StatData.Type.FirePower: return firePower;
                case StatData.Type.FireShootsPerMinute: return fireShootsPerMinute;
                case StatData.Type.FireRange: return fireRange;
                case StatData.Type.MagSize: return magSize;
                case StatData.Type.Speed: return speed;
                case StatData.Type.GrenadePower: return grenadePower;
                case StatData.Type.NumGrenades: return numGrenades;
                case StatData.Type.Luck: return luck;
                case StatData.Type.CriticalChance: return criticalChance;
            }
            return null;
        }
    }

    [Serializable]
    public class PlayerItemSkill
    {
        public SkillData data;
        public int value;
    }

    /// <summary>
    /// The swatch that stands for a skin in the skin buttons.
    /// </summary>
    [Serializable]
    public class PlayerItemSkinBox
    {
        public Material material;
        public Color color = Color.white;
    }

    /// <summary>
    /// A look of the item. Art left empty falls back to the item's own.
    /// </summary>
    [Serializable]
    public class PlayerItemSkin
    {
        public string ident;
        public PlayerItemSkinBox skinBox = new PlayerItemSkinBox();
        public Sprite previewSprite;
        public Material previewMaterial;
        public Sprite cardSprite;
        public Material cardMaterial;
        public Color ribbonColor = Color.white;
    }

    public string ident;
    public string keyName;
    public RarityData.Type rarity = RarityData.Type.Common;
    public int playerLevelToUnlock;

    [Header("Levels")]
    public int minLevel = 1;
    public List<PlayerItemLevelStats> levels = new List<PlayerItemLevelStats>();

    [Header("Prices")]
    public CurrencyPrice blackMarketPrice = new CurrencyPrice();
    public int scrapPrice;

    [Header("Skills")]
    public List<PlayerItemSkill> skills = new List<PlayerItemSkill>();
    public bool isStageDPSFirePower;
    public float stageDPSFirePowerFactor;

    [Header("Skins")]
    public List<PlayerItemSkin> skins = new List<PlayerItemSkin>();

    [Header("Art")]
    public string spriteName;
    public Material spriteMaterial;
    public Sprite scrollSprite;
    public Material scrollMaterial;
    public Sprite previewSprite;
    public Material previewMaterial;
    public Sprite cardSprite;
    public Material cardMaterial;
    public Color colorSubType = Color.white;

    public abstract Type GetItemType();

    public abstract string GetDeltaDNAName();

    public abstract string GetDeltaDNAType();

    public int maxLevel
    {
        get { return minLevel + levels.Count - 1; }
    }

    public int GetNumLevels()
    {
        return levels.Count;
    }

    /// <summary>
    /// Levels outside minLevel..maxLevel give the nearest one; an item without levels gives all
    /// zeros.
    /// </summary>
    public PlayerItemLevelStats GetStats(int level)
    {
        if (levels.Count == 0)
        {
            return new PlayerItemLevelStats();
        }
        return levels[Mathf.Clamp(level - minLevel, 0, levels.Count - 1)];
    }

    public PlayerItemLevelStats GetDefaultStats()
    {
        return GetStats(minLevel);
    }

    /// <summary>
    /// Items the profile does not keep (heads, power-up weapons, skill grenades) stay at minLevel.
    /// </summary>
    public PlayerItemLevelStats GetCurrentStats()
    {
        if (!PlayerStats.instance.ExistsItemProgress(ident))
        {
            return GetDefaultStats();
        }
        return GetStats(GetProgress().level);
    }

    public PlayerStats.PlayerItemProgress GetProgress()
    {
        return PlayerStats.instance.GetItemProgress(ident);
    }

    /// <summary>
    /// Blueprints still missing for the next level, or to unlock a locked item.
    /// </summary>
    public int GetRemainingBlueprintsForNextUpgrade()
    {
        PlayerStats.PlayerItemProgress progress = GetProgress();
        return Mathf.Max(0, progress.GetUpgradeBlueprintsRequired() - progress.blueprintsCollected);
    }

    /// <summary>
    /// Blueprints still missing to reach maxLevel, unlocking included for a locked item. Example:
    /// at level 1 of 3 needing 5 and 10, with 4 collected, 11 remain.
    /// </summary>
    public int GetRemainingBlueprintsForMaxUpgrade()
    {
        PlayerStats.PlayerItemProgress progress = GetProgress();
        int fromLevel = progress.locked ? minLevel : progress.level + 1;
        int required = 0;
        for (int level = fromLevel; level <= maxLevel; level++)
        {
            required += GetStats(level).blueprints;
        }
        return Mathf.Max(0, required - progress.blueprintsCollected);
    }

    public PlayerItemSkin GetDefaultSkin()
    {
        return (skins.Count > 0) ? skins[0] : null;
    }

    public PlayerItemSkin GetSkinByIdent(string skinIdent, bool defaultIfNotFound)
    {
        for (int i = 0; i < skins.Count; i++)
        {
            if (skins[i].ident == skinIdent)
            {
                return skins[i];
            }
        }
        return defaultIfNotFound ? GetDefaultSkin() : null;
    }

    public Sprite GetPreviewSpriteBySkin(PlayerItemSkin skin)
    {
        return (skin != null && skin.previewSprite != null) ? skin.previewSprite : previewSprite;
    }

    public Material GetPreviewMaterialBySkin(PlayerItemSkin skin)
    {
        return (skin != null && skin.previewMaterial != null) ? skin.previewMaterial : previewMaterial;
    }

    public Sprite GetCardSpriteBySkin(PlayerItemSkin skin)
    {
        return (skin != null && skin.cardSprite != null) ? skin.cardSprite : cardSprite;
    }

    public Material GetCardMaterialBySkin(PlayerItemSkin skin)
    {
        return (skin != null && skin.cardMaterial != null) ? skin.cardMaterial : cardMaterial;
    }

    /// <summary>
    /// Without a skin a bandana gives its own ribbon colour, any other item white.
    /// </summary>
    public Color GetRibbonColorBySkin(PlayerItemSkin skin)
    {
        if (skin != null)
        {
            return skin.ribbonColor;
        }
        BandanaData bandana = this as BandanaData;
        return (bandana != null) ? bandana.ribbonColor : Color.white;
    }

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue(keyName);
    }

    public string GetLocalizedNameTaggedWithRarityColor()
    {
        RarityData rarityData = InventoryData.instance.GetRarityByType(rarity);
        return ColorConverter.TagStringWithColor(GetLocalizedName(), rarityData.color);
    }

    /// <summary>
    /// Example: Type.Armor reads the key "ItemTypeArmor".
    /// </summary>
    public static string GetItemTypeLocalizedName(Type type)
    {
        return LanguageManager.Instance.GetTextValue("ItemType" + type.ToString());
    }
}
