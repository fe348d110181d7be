/*
 * Shows the stages of one region: its localized title and order, one button per stage, and the
 * region's star count. It opens the stage info panel when a stage is selected. The view is rebuilt
 * from data on every enable, so data must be set before the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SmartLocalization;

public class UIRegionStages : MonoBehaviour
{
    public UIStageInfoPanel stageInfoPanel;
    public RegionData data;
    public Transform buttonContainer;
    public UIStageButton buttonPrefab;
    public Text textRegionNumber;
    public Text textRegionName;
    public UIRegionStarsText regionStarsText;

    void OnEnable()
    {
        EventManager.instance.onStageSelected.AddListener(OnStageSelected);
        UpdateInfo();
    }

    void OnDisable()
    {
        EventManager.instance.onStageSelected.RemoveListener(OnStageSelected);
    }

    void UpdateInfo()
    {
        buttonContainer.DestroyChildren();
        textRegionNumber.text = LanguageManager.Instance.GetTextValue("Region") + " " + data.order;
        textRegionName.text = data.GetLocalizedName();

        // Unlocking is sequential: the first stage is always open, and every stage after the first
        // one whose mission 1 is incomplete is locked. With stages A done, B not done and C, only
        // C is locked.
        bool locked = false;
        for (int i = 0; i < data.stages.Count; ++i)
        {
            StageData stage = data.stages[i];
            UIStageButton stageButton = Object.Instantiate(buttonPrefab);
            stageButton.stage = stage;
            stageButton.locked = locked;
            stageButton.transform.SetParent(buttonContainer, false);
            locked = locked || !stage.GetCampaignProgress().mission1Completed;
        }

        // Calculate stars
        regionStarsText.data = data;
    }

    void OnStageSelected(StageData stage)
    {
        stageInfoPanel.stage = stage;
        stageInfoPanel.PushForm();
    }
}
