/*
 * Mission definition asset holding a reference to a Mission subclass, the types of its two text
 * arguments, a localization key, icons, mission flags and auto-balance settings. GetText and
 * GetRichText look up the localized template for keyText and fill its {0} and {1} with the two
 * argument values. Each value is first turned into text according to arg1Type or arg2Type, and
 * GetRichText also colors them.
 */
using System;
using SmartLocalization;
using TypeReferences;
using UnityEngine;

[CreateAssetMenu(fileName = "Mission", menuName = "Data/Mission", order = 1)]
public class MissionData : ScriptableObject
{

    public enum MissionArgType
    {
        None = 0,
        Quantity = 10,
        Enemy = 20,
        Vehicle = 30
    }

    public enum MissionAutoBalanceType
    {
        NotApplicable = 10,
        Constant = 20,
        TotalEnemyHealth = 30,
        TotalEnemyCount = 50,
        TotalEnemyCountByType = 60,
        TotalMoney = 70,
        StageDPS = 80,
        StageStimatedDuration = 90
    }

    /// <summary>
    /// The attribute limits the selectable type to classes that extend Mission.
    /// </summary>
    [TypeReferences.ClassExtends(typeof(Mission))]
    public ClassTypeReference mission;

    public MissionArgType arg1Type;
    public MissionArgType arg2Type;

    /// <summary>
    /// Localization key whose text serves as a string.Format template using {0} and {1}.
    /// </summary>
    public string keyText;

    public Sprite icon;
    public Sprite smallIcon;
    public bool isBossMission;
    public bool isTimeMission;
    public bool isDefuseBombMission;

    [Header("Auto balance")]
    public MissionAutoBalanceType autoBalanceType = MissionAutoBalanceType.NotApplicable;
    [RangeInt]
    public RangeInt autoBalancePercentageRange;

    /// <summary>
    /// Turns one argument into display text. Quantity prints the int; Enemy and Vehicle look up the
    /// data through InventoryData and return its localized name; None or a missing entry gives an
    /// empty string. argValue must hold a boxed value the cast accepts, or the cast throws
    /// InvalidCastException.
    /// </summary>
    private string GetFormattedArgString(MissionArgType argType, object argValue)
    {
        switch (argType)
        {
            case MissionArgType.Enemy:
                var enemyData = InventoryData.instance.GetEnemyByType((Enemy.Type)argValue);
                if (enemyData != null)
                    return enemyData.GetLocalizedName();
                else
                    return string.Empty;
            case MissionArgType.Quantity:
                return ((int)argValue).ToString();
            case MissionArgType.Vehicle:
                var vehicleData = InventoryData.instance.GetVehicleByType((VehicleData.Type)argValue);
                if (vehicleData != null)
                    return vehicleData.GetLocalizedName();
                else
                    return string.Empty;
        }

        return string.Empty;
    }

    public string GetText(object arg1Value, object arg2Value)
    {
        string arg1FormattedString = GetFormattedArgString(arg1Type, arg1Value);
        string arg2FormattedString = GetFormattedArgString(arg2Type, arg2Value);

        return string.Format(LanguageManager.Instance.GetTextValue(keyText), arg1FormattedString, arg2FormattedString);
    }

    public string GetRichText(object arg1Value, object arg2Value)
    {
        string arg1FormattedString = GetFormattedArgString(arg1Type, arg1Value);
        string arg2FormattedString = GetFormattedArgString(arg2Type, arg2Value);

        string richText = LanguageManager.Instance.GetTextValue(keyText);
        string argsColor = ColorConverter.ColorToHex(new Color(1, 0.75f, 0));
        // Wraps each placeholder in a color tag before formatting. Only the exact text {0} and {1}
        // is matched, so a placeholder such as {0:N0} stays uncolored.
        richText = richText.Replace("{0}", "<color=" + argsColor + ">{0}</color>");
        richText = richText.Replace("{1}", "<color=" + argsColor + ">{1}</color>");

        return string.Format(richText, arg1FormattedString, arg2FormattedString);
    }
}
