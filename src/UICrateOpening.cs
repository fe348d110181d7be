/*
 * Crate opening screen. On enable it replaces the container's children with a new instance of the
 * crate's opening asset, shows the text and hides the header; on disable it shows the header
 * again. While enabled it hides the text when the animation starts, opens pending rewards on the
 * flash, and pops this menu when the rewards close.
 */
using UnityEngine;

public class UICrateOpening : MonoBehaviour
{
    public Transform container;
    public CrateData.Type crateType;
    public Transform textRoot;

    void OnEnable()
    {
        EventManager.instance.onCrateAnimationStart.AddListener(OnCrateAnimationStart);
        EventManager.instance.onCrateAnimationFlash.AddListener(OnCrateAnimationFlash);
        EventManager.instance.onPendingRewardsClosed.AddListener(OnPendingRewardsClosed);

        // crateType must be set before enabling; UICrateShowroom sets it right before pushing this
        // menu.
        CrateData crate = InventoryData.instance.GetCrateByType(crateType);

        // add crate opening asset to container
        TransformExtension.DestroyChildren(container);
        Transform crateOpeningTransform = Instantiate(crate.opening);
        crateOpeningTransform.SetParent(container, false);

        textRoot.gameObject.SetActive(true);

        UIHeader.instance.Hide(0.0f);
    }

    void OnDisable()
    {
        EventManager.instance.onCrateAnimationStart.RemoveListener(OnCrateAnimationStart);
        EventManager.instance.onCrateAnimationFlash.RemoveListener(OnCrateAnimationFlash);
        EventManager.instance.onPendingRewardsClosed.RemoveListener(OnPendingRewardsClosed);

        UIHeader.instance.Show(0.0f);
    }

    void OnCrateAnimationStart()
    {
        if (crateType == CrateData.Type.Classic)
            DeltaDNAManager.SendFTUE("Tutorial_Crate_Clasic_Reward_Start");

        textRoot.gameObject.SetActive(false);
    }

    void OnCrateAnimationFlash()
    {
        UIPendingRewards.instance.gameObject.SetActive(true);
    }

    void OnPendingRewardsClosed()
    {
        MenuManager.instance.Pop();
    }
}
