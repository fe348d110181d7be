/*
 * Fills its child widgets from one StageData: setting stage or enabling the panel runs UpdateInfo,
 * which looks up the region, reads the campaign progress once and passes the missions and the
 * stage to the mission rows, the DPS advice and the play button. With no stage set, it draws
 * nothing. The not-enough-DPS listener lives only from OnEnable to OnDisable, so the popup is
 * pushed only while this panel is active.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Campaign stage form: region and stage names, the three missions marked by progress, the DPS
/// advice and the play button. A play refused for weak DPS opens the DPS popup for the stage.
/// </summary>
public class UIStageInfoPanel : UIForm
{
    public Text textRegion;
    public Text textStage;
    public UIMissionRow missionRow1;
    public UIMissionRow missionRow2;
    public UIMissionRow missionRow3;
    public UIDPSStageRecommended dpsRecommended;
    public UIButtonPlay buttonPlay;
    public UIDpsPopup dpsPopup;

    private StageData _stage;

    public StageData stage
    {
        get { return _stage; }
        set
        {
            _stage = value;
            // A stage assigned while the panel is hidden is only stored, and OnEnable draws it
            // when the panel shows.
            if (gameObject.activeInHierarchy) UpdateInfo();
        }
    }

    void OnEnable()
    {
        UpdateInfo();
        EventManager.instance.onStagePlayNotEnoughDPS.AddListener(OnStagePlayNotEnoughDPS);
    }

    void OnDisable()
    {
        EventManager.instance.onStagePlayNotEnoughDPS.RemoveListener(OnStagePlayNotEnoughDPS);
    }

    void UpdateInfo()
    {
        if (_stage != null)
        {
            RegionData region = InventoryData.instance.GetRegionByOrder(_stage.campaign.region);
            textRegion.text = region.GetLongLocalizedName();
            textStage.text = _stage.GetLocalizedName();

            PlayerStats.StageCampaignProgress progress = _stage.GetCampaignProgress();
            missionRow1.mission = _stage.campaign.mission1;
            missionRow1.SetComplete(progress.mission1Completed);
            missionRow2.mission = _stage.campaign.mission2;
            missionRow2.SetComplete(progress.mission2Completed);
            missionRow3.mission = _stage.campaign.mission3;
            missionRow3.SetComplete(progress.mission3Completed);

            dpsRecommended.stage = _stage;
            buttonPlay.stage = _stage;
        }
    }

    void OnStagePlayNotEnoughDPS(StageData stageNotPlayed)
    {
        // The stage comes from the event rather than from _stage, so the popup describes the stage
        // whose play was refused.
        dpsPopup.stage = stageNotPlayed;
        dpsPopup.PushForm();
    }
}
