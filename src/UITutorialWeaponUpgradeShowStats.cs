/*
 * While enabled, listens for the upgrade panel closing and for the upgrade stats animation
 * finishing. Either event hides upgradeItemPanel and deactivates this object. Deactivation runs
 * OnDisable, which removes both listeners. UIUpgradeItemAnimationPanel.DidFinishAnimation is one
 * sender of the close event.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.Events;

public class UITutorialWeaponUpgradeShowStats : MonoBehaviour
{
    public UITutorial   tutorial;
    public Transform    upgradeItemPanel;

    void OnEnable()
    {
        EventManager.instance.onUpgradeItemAnimationPanelClosed.AddListener(OnUpgradeItemAnimationPanelClosed);
        EventManager.instance.onUpgradeItemStatsAnimationFinished.AddListener(OnUpgradeItemStatsAnimationFinished);
    }

    void OnDisable()
    {
        EventManager.instance.onUpgradeItemAnimationPanelClosed.RemoveListener(OnUpgradeItemAnimationPanelClosed);
        EventManager.instance.onUpgradeItemStatsAnimationFinished.RemoveListener(OnUpgradeItemStatsAnimationFinished);
    }

    void OnUpgradeItemAnimationPanelClosed()
    {
        upgradeItemPanel.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
    
    void OnUpgradeItemStatsAnimationFinished()
    {
        upgradeItemPanel.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
