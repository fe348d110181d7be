/*
 * Fills a horizontal scroll view with one button per region from the inventory data, then centres
 * the view on the region that holds the player's next campaign stage. Start builds the buttons and
 * launches CenterScrollInRegion, which moves the content after a short delay. Region selections
 * raised through EventManager reach OnRegionSelected only while this component is enabled, and
 * pass the chosen region to the stages panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This script manages an UI scrollrect that shows the player regions.
/// </summary>
public class UIRegionSelect : MonoBehaviour
{
    public ScrollRect regionsScroll;
    public UIRegionButton regionButtonPrefab;
    public UIRegionStages regionStages;

    private void Start()
    {
        // A quarter of the canvas pixel width is used as both left and right padding, truncated to
        // int; a 1080 px wide canvas gives 270 on each side.
        float adaptativeX = regionsScroll.GetComponentInParent<Canvas>().pixelRect.width * 0.25f;
        HorizontalLayoutGroup regionButtonsLayoutGroup = regionsScroll.content.GetComponent<HorizontalLayoutGroup>();
        regionButtonsLayoutGroup.padding.left = regionButtonsLayoutGroup.padding.right = (int)adaptativeX;

        List<RegionData> regionsData = InventoryData.instance.regions;
        StageData stageCampaignToComplete = PlayerStats.instance.GetNextStageCampaignToComplete();

        // Region numbers are 1-based, and with no next stage the last region is targeted: 5
        // regions give target 5, which is child index 4.
        int target = regionsData.Count;
        if (stageCampaignToComplete != null)
        {
            target = stageCampaignToComplete.campaign.region;
        }

        for (int i = 0; i < regionsData.Count; i++)
        {
            RegionData regionData = regionsData[i];
            UIRegionButton regionButton = Object.Instantiate(regionButtonPrefab);
            regionButton.data = regionData;
            regionButton.transform.SetParent(regionsScroll.content, false);
        }
        StartCoroutine("CenterScrollInRegion", target);

    }

    IEnumerator CenterScrollInRegion(int numRegion)
    {
        // The short wait lets the layout group position the newly parented buttons before their
        // positions are read.
        yield return new WaitForSeconds(0.01f);

        Transform content = regionsScroll.content;
        if (numRegion <= content.childCount)
        {
            Transform targetTransform = content.GetChild(numRegion - 1);
            // Moving the content by the offset from the target button to the content's own
            // position puts the button where the content's position was.
            Vector3 dirDesp = content.position - targetTransform.position;
            content.Translate(dirDesp);
        }
     
        yield return null;
    }

    void OnEnable()
    {
        EventManager.instance.onRegionSelected.AddListener(OnRegionSelected);
    }

    void OnDisable()
    {
        EventManager.instance.onRegionSelected.RemoveListener(OnRegionSelected);
    }

    void OnRegionSelected(RegionData region)
    {
        // UIRegionStages rebuilds its stage list in OnEnable, so this assignment alone does not
        // redraw a panel that is already enabled.
        regionStages.data = region;
    }
}
