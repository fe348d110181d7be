using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

[CreateAssetMenu(fileName = "Region", menuName = "Data/Region", order = 1)]
public class RegionData : ScriptableObject
{
    /// <summary>
    /// Position of the region in the campaign, from 1.
    /// </summary>
    public int order;
    public string keyName;
    public Transform preview;
    public List<StageData> stages = new List<StageData>();

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue(keyName);
    }

    /// <summary>
    /// Example: "Region 2: Jungle".
    /// </summary>
    public string GetLongLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue("Region") + " " + order + ": " + GetLocalizedName();
    }

    /// <summary>
    /// Matches the stage's campaign order; null when no stage has it.
    /// </summary>
    public StageData GetStageByOrder(int stageOrder)
    {
        for (int i = 0; i < stages.Count; i++)
        {
            if (stages[i].campaign.order == stageOrder)
            {
                return stages[i];
            }
        }
        return null;
    }
}
