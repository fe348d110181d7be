/*
 * Campaign menu that, when enabled, can open a region or a stage handed over through two static
 * fields, and turns a bought stage into a scene load. welcomeStage wins over welcomeRegion, and
 * both are cleared after use so the next enable starts plain. While enabled it listens to
 * onStagePlayBought.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICampaign : UIMenu
{
    public static StageData welcomeStage;
    public static RegionData welcomeRegion = null;

    public UIRegionsScroll regionsScroll;
    public UIStageInfoPanel stageInfo;

    void OnEnable()
    {
        if (UICampaign.welcomeStage != null)
        {
            // expand region to which welcomeStage belongs:
            RegionData welcomeRegion = InventoryData.instance.GetRegionByOrder(UICampaign.welcomeStage.campaign.region);
            if (welcomeRegion != null)
            {
                regionsScroll.ExpandRegion(welcomeRegion, false);

                // open stage info panel for the welcome stage
                stageInfo.stage = UICampaign.welcomeStage;
                // The info panel is pushed half a second after the region expansion call.
                StartCoroutine(ShowStageInfoPanelAfterDelay(0.5f));
            }
                 
            // Cleared even when no region was found, so a stale stage is never reused.
            UICampaign.welcomeStage = null;
            UICampaign.welcomeRegion = null;
        }
        else if(UICampaign.welcomeRegion != null)
        {
            regionsScroll.ExpandRegion(UICampaign.welcomeRegion, false);
            UICampaign.welcomeStage = null;
            UICampaign.welcomeRegion = null;
        }

        EventManager.instance.onStagePlayBought.AddListener(OnStagePlayBought);
    }

    void OnDisable()
    {
        EventManager.instance.onStagePlayBought.RemoveListener(OnStagePlayBought);
    }

    System.Collections.IEnumerator ShowStageInfoPanelAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        stageInfo.PushForm();

        yield return null;
    }

    void OnStagePlayBought(StageData stage)
    {
        // Set before loading so the stage is already in place when the Game scene starts.
        GameManager.loadingStage = stage;

        Loading.LoadNextScene("Game");
    }
}
