/*
 * One row of the stage finder: it names a stage and shows how many blueprints of the chosen item
 * it can still give, and clicking it opens that stage's menu.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBlueprintStageFinderRow : MonoBehaviour
{
    private StageData _stage;
    private PlayerItemData _item;

    public Text regionText;
    public Text stageText;
    public Button button;
    
    public Image blueprintIcon;
    public Text blueprintsDescription;

    /// <summary>
    /// Instantiate runs this before SetInfo, while _stage is still null, so real content comes from
    /// SetInfo.
    /// </summary>
    void OnEnable()
    {
        UpdateInfo();
    }

    public void SetInfo(StageData stage, PlayerItemData item)
    {
        _stage = stage;
        _item = item;
        UpdateInfo();
    }

    void UpdateInfo()
    {
        if (_stage != null)
        {
            int numBlueprints = 0;

            // Campaign stages add the quantities of every unfinished mission whose reward is this
            // item. For example, mission 1 giving 5 and mission 3 giving 3, both incomplete, show
            // 8; finished missions add nothing.
            if (_stage.IsCampaign())
            {
                RegionData regionData = InventoryData.instance.GetRegionByOrder(_stage.campaign.region);
                regionText.text = regionData.GetLongLocalizedName();
                stageText.text = _stage.GetLocalizedName();

                PlayerStats.StageCampaignProgress campaignStageProgress = PlayerStats.instance.GetStageCampaignProgress(_stage.campaign.region, _stage.campaign.order);

                if (_stage.campaign.mission1.blueprintItem == _item && campaignStageProgress.mission1Completed == false)
                {
                    numBlueprints += _stage.campaign.mission1.blueprintQuantity;
                }
                if (_stage.campaign.mission2.blueprintItem == _item && campaignStageProgress.mission2Completed == false)
                {
                    numBlueprints += _stage.campaign.mission2.blueprintQuantity;
                }
                if (_stage.campaign.mission3.blueprintItem == _item && campaignStageProgress.mission3Completed == false)
                {
                    numBlueprints += _stage.campaign.mission3.blueprintQuantity;
                }
            }
            else if (_stage.IsSpecialEvent())
            {
                regionText.text = LanguageManager.Instance.GetTextValue("MenuEvents");
                stageText.text = _stage.specialEvent.specialEvent.GetLocalizedName();
                
                // Event stages take the largest single mystery reward for the item rather than a
                // sum, so rewards of 2 and 4 show 4.
                for (int i = 0; i < _stage.specialEvent.specialEvent.misteryRewards.Count; i++)
                {
                    Blueprint bp = _stage.specialEvent.specialEvent.misteryRewards[i];
                    if (bp.blueprintType == Blueprint.Type.PlayerItem)
                    {
                        if (bp.playerItem == _item)
                        {
                            numBlueprints = Mathf.Max(numBlueprints, bp.quantity);
                        }
                    }
                }
            }

            // A stage that is neither campaign nor event shows 0 and leaves the region and stage
            // texts unchanged.
            RarityData rarity = InventoryData.instance.GetRarityByType(_item.rarity);
            blueprintIcon.material = rarity.saturationMaterial;
            blueprintsDescription.text = string.Format(LanguageManager.Instance.GetTextValue("IAPPackRowBlueprints"), numBlueprints, _item.GetLocalizedNameTaggedWithRarityColor());
        }
    }

	public void OnButtonClicked()
	{
		if (_stage != null)
		{
			if (_stage.IsCampaign())
			{
                // The static target is set before the push so that the opened menu can read it.
                UICampaign.welcomeStage = _stage;
                MenuManager.instance.Push(MenuManager.Type.Campaign);
            }
            else if (_stage.IsSpecialEvent())
            {
                UIEvents.welcomeEvent = _stage.specialEvent.specialEvent;
                MenuManager.instance.Push(MenuManager.Type.Events);
            }
        }
    }
}
