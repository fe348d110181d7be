/*
 * At Start, aims the tutorial at the upgrade button if that button is active in the hierarchy, and
 * otherwise at the unlock button, as both the in-front target and the hide sender. It then enables
 * the tutorial, whose OnEnable reads these fields, and disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorialScrapsOpenPanelButton : MonoBehaviour
{
    public UITutorial tutorial;
    public Button upgradeButton;
    public Button unlockButton;

    void Start()
    {
        if (upgradeButton.gameObject.activeInHierarchy)
        {
            tutorial.targetInFront = upgradeButton.transform;
            tutorial.buttonHideSender = upgradeButton;
        }
        else
        {
            tutorial.targetInFront = unlockButton.transform;
            tutorial.buttonHideSender = unlockButton;
        }
        
        tutorial.enabled = true;
        enabled = false;
    }
}
