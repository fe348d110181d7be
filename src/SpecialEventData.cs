using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

/// <summary>
/// An event with three stages. Its rewards are drawn from misteryRewards, and it can ask for
/// equipment through its restrictions.
/// </summary>
[CreateAssetMenu(fileName = "SpecialEvent", menuName = "Data/SpecialEvent", order = 1)]
public class SpecialEventData : ScriptableObject
{
    public string ident;
    public string keyName;
    public int playerLevelToUnlock;
    public Transform preview;

    public StageData stageEasy;
    public StageData stageNormal;
    public StageData stageHard;

    public List<RestrictionData> restrictions = new List<RestrictionData>();
    public List<Blueprint> misteryRewards = new List<Blueprint>();

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue(keyName);
    }

    public bool IsUnlocked()
    {
        return PlayerStats.instance.level >= playerLevelToUnlock;
    }

    /// <summary>
    /// True when every restriction is met by what the player has equipped; no restrictions is
    /// always true.
    /// </summary>
    public bool IsPlayerEquipmentMeetingTheRestrictions()
    {
        for (int i = 0; i < restrictions.Count; i++)
        {
            if (!restrictions[i].IsPlayerEquipmentMeetingTheRestriction())
            {
                return false;
            }
        }
        return true;
    }
}
