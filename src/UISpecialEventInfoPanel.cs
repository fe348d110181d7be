using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Special event form: name, preview, equipment restrictions and one play button per difficulty.
/// A play refused by the restrictions opens the restrictions popup; one refused for weak DPS opens
/// the DPS popup.
/// </summary>
public class UISpecialEventInfoPanel : UIForm
{
    [HideInInspector]
    public SpecialEventData specialEventData;

    public Text textEventName;
    public Transform previewContainer;
    public Transform restrictionsContainer;
    public UIRestrictionRow restrictionRowPrefab;
    public UIButtonPlay buttonPlayEasy;
    public UIButtonPlay buttonPlayNormal;
    public UIButtonPlay buttonPlayHard;
    public UIRestrictionsPopUp restrictionsPopUp;
    public UIDpsPopup dpsPopup;

    void OnEnable()
    {
        UpdateInfo();
        EventManager.instance.onStagePlayNotMetRestrictions.AddListener(OnStagePlayNotMetRestrictions);
        EventManager.instance.onStagePlayNotEnoughDPS.AddListener(OnStagePlayNotEnoughDPS);
        EventManager.instance.onItemEquipped.AddListener(OnItemEquipped);
    }

    void OnDisable()
    {
        EventManager.instance.onStagePlayNotMetRestrictions.RemoveListener(OnStagePlayNotMetRestrictions);
        EventManager.instance.onStagePlayNotEnoughDPS.RemoveListener(OnStagePlayNotEnoughDPS);
        EventManager.instance.onItemEquipped.RemoveListener(OnItemEquipped);
    }

    // Equipping from the restrictions popup changes which restrictions are met.
    void OnItemEquipped(PlayerItemData item)
    {
        UpdateInfo();
    }

    void UpdateInfo()
    {
        if (specialEventData != null)
        {
            textEventName.text = specialEventData.GetLocalizedName();

            previewContainer.DestroyChildren();
            Transform preview = Instantiate(specialEventData.preview);
            preview.SetParent(previewContainer, false);

            restrictionsContainer.DestroyChildren();
            for (int i = 0; i < specialEventData.restrictions.Count; i++)
            {
                UIRestrictionRow row = Instantiate(restrictionRowPrefab);
                row.restriction = specialEventData.restrictions[i];
                row.transform.SetParent(restrictionsContainer, false);
                row.CheckRestricionMeetingsWithPlayerEquipment();
            }

            SetStage(buttonPlayEasy, specialEventData.stageEasy);
            SetStage(buttonPlayNormal, specialEventData.stageNormal);
            SetStage(buttonPlayHard, specialEventData.stageHard);
        }
    }

    void SetStage(UIButtonPlay buttonPlay, StageData stage)
    {
        buttonPlay.stage = stage;
        // The play button reads its energy price when enabled, so the cost is set before that.
        buttonPlay.energyQuantity = stage.specialEvent.energyCost;
    }

    void OnStagePlayNotMetRestrictions(StageData stage)
    {
        restrictionsPopUp.restrictions.Clear();
        restrictionsPopUp.restrictions.AddRange(stage.specialEvent.specialEvent.restrictions);
        restrictionsPopUp.PushForm();
    }

    void OnStagePlayNotEnoughDPS(StageData stage)
    {
        dpsPopup.stage = stage;
        dpsPopup.PushForm();
    }
}
