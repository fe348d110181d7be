/*
 * On its first Update, aims the tutorial's pulse target and hide button at the region button of
 * the region returned by GetRegionExpandable(1). It then enables the tutorial and disables itself,
 * so it runs once.
 */
using UnityEngine;

public class UITutorialCampaignRegion : MonoBehaviour
{
    public UITutorial tutorial;
    public UIRegionsScroll regionsScroll;
    
    void Update ()
    {
        UIRegionExpandable firstRegion = regionsScroll.GetRegionExpandable(1);
        
        tutorial.overrideTargetAnimation = firstRegion.GetRegionButton().transform;
        tutorial.buttonHideSender       = firstRegion.GetRegionButton().button;
        
        tutorial.enabled = true;
        enabled = false;
    }
}
