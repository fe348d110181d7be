/*
 * On its first Update, fetches the region button and stage 1 and 2 buttons of the region returned
 * by GetRegionExpandable(1). It adds the region and stage-1 buttons to disableButtons and aims the
 * pulse and hide button at stage 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorialCampaignStage : MonoBehaviour
{
    public UITutorial tutorial;
    public UIRegionsScroll regionsScroll;
    
    void Update ()
    {
        UIRegionExpandable firstRegion = regionsScroll.GetRegionExpandable(1);

        Button regionButton         = firstRegion.GetRegionButton().button;
        Button firstStageButton     = firstRegion.GetStageButton(1).button;
        Button secondStageButton    = firstRegion.GetStageButton(2).button;
        
        //Disable other buttons
        tutorial.disableButtons.Add(regionButton);
        tutorial.disableButtons.Add(firstStageButton);
        
        tutorial.overrideTargetAnimation = secondStageButton.transform;
        tutorial.buttonHideSender = secondStageButton;
        
        // Enabling the tutorial comes last because its OnEnable reads these lists and targets.
        tutorial.enabled = true;
        enabled = false;
    }
}
