/*
 * Builds a region row with a region button and a list of stage buttons, and starts with the list
 * collapsed. Stages are added in order 1, 2, 3 and so on until GetStageByOrder returns null. After
 * the first stage whose mission1 is not completed, every later stage is locked. Expand shows or
 * hides the list. For region 1 it also sends an FTUE analytics event when the next campaign stage
 * is stage 2 or later.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRegionExpandable : MonoBehaviour
{
    public Transform regionContainer;
    public Transform stagesContainer;

    public UIRegionButton regionButtonPrefab;
    public UIStageButton stageButtonPrefab;
    
    public RegionData region;
    
    private void Start()
    {
        UIRegionButton regionButton = Instantiate(regionButtonPrefab);
        regionButton.data = region;
        regionButton.transform.SetParent(regionContainer, false);

        if (region != null)
        {
            // Every stage starts locked when the next campaign stage lies in an earlier region; a
            // null next stage leaves them unlocked.
            bool locked = false;
            StageData nextStage = PlayerStats.instance.GetNextStageCampaignToComplete();
            if (nextStage != null)
            {
                if (nextStage.campaign.region < region.order)
                {
                    locked = true;
                }
            }

            int stageOrder = 1;
            while (true)
            {
                StageData stageData = region.GetStageByOrder(stageOrder);
                if (stageData == null)
                    break;

                UIStageButton stageButton = Instantiate(stageButtonPrefab);
                stageButton.stage = stageData;
                stageButton.locked = locked;
                stageButton.transform.SetParent(stagesContainer, false);

                // Example with four stages, where mission1 is completed for stages 1 and 2 only:
                // stages 1 to 3 are created unlocked, then locked becomes true after stage 3, so
                // stage 4 is locked.
                locked |= !stageData.GetCampaignProgress().mission1Completed;

                stageOrder++;
            }

            // Forces the layout to compute now, while the container is still active, before the
            // next line hides it.
            LayoutRebuilder.ForceRebuildLayoutImmediate(stagesContainer.GetComponent<RectTransform>());
        }

        stagesContainer.gameObject.SetActive(false);
    }

    public UIRegionButton GetRegionButton()
    {
        if (regionContainer.childCount > 0)
        {
            return regionContainer.GetChild(0).GetComponent<UIRegionButton>();
        }
        return null;
    }
    
    /// <summary>
    /// stageOrder is 1-based, so it maps to child index stageOrder - 1; the result is null when
    /// there are fewer children.
    /// </summary>
    public UIStageButton GetStageButton(int stageOrder)
    {
        if (stagesContainer.childCount >= stageOrder)
        {
            return stagesContainer.GetChild(stageOrder - 1).GetComponent<UIStageButton>();
        }
        return null;
    }

    public bool IsExpanded()
    {
        return stagesContainer.gameObject.activeSelf;
    }
    
    public void Expand(bool expand)
    {
        stagesContainer.gameObject.SetActive(expand);

        if (expand && region.order == 1)
        {
            StageData nextStage = PlayerStats.instance.GetNextStageCampaignToComplete();
            // Reports only when the next stage is in region 1 at order 2 or higher.
            if (nextStage != null && (nextStage.campaign.region == 1 && nextStage.campaign.order >= 2))
            {
                // -1 para hacerse eco de la parte del tutorial que sustituye la central de control de la mision 0-2 (cuyo estado no se guarda)
                DeltaDNAManager.SendFTUEShowRegion1(nextStage.campaign.order - 1);
            }
        }
    }
}
