/*
 * Shows the player's pending rewards one panel at a time, in a fixed order: level experience,
 * currency, blueprint, then unlocked items. While it is enabled, the header cannot be used.
 * OnEnable starts the chain. Each Show method either opens its panel when that reward is pending
 * or passes on to the next step. Each panel's close event resumes the chain at the following step.
 * When the chain runs past the last step, OnPendingRewardsComplete saves, reports the unlocked
 * items, restores the header, raises onPendingRewardsClosed and hides this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPendingRewards : MonoBehaviour
{
    /// <summary>
    /// Points to the most recently awakened component, and is cleared only when that same component
    /// is destroyed.
    /// </summary>
    public static UIPendingRewards instance = null;
    
    public UILevelExperienceRewardPanel levelExperienceRewardPanel;
    public UICurrencyRewardPanel currencyRewardPanel;
    public UIBlueprintRewardPanel blueprintRewardPanel;
    public UIUnlockItemPanel unlockItemPanel;
    public CanvasAnimation hideAnimation;
    
    /// <summary>
    /// True only when a panel was shown at enable, so completion plays hideAnimation instead of
    /// deactivating at once.
    /// </summary>
    private bool _hideWithAnimation;
    /// <summary>
    /// Set from the chain's first result and cleared after the save, so a chain that showed nothing
    /// never saves.
    /// </summary>
    private bool _mustSave;
    /// <summary>
    /// Filled when the unlock panel opens; used for analytics at completion and then emptied.
    /// </summary>
    private List<PlayerItemData> _justUnlockedItems = new List<PlayerItemData>();

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void OnEnable()
    {
        // Reset before the chain starts, because the chain can reach completion inside the call on
        // the last line, and completion reads this flag.
        _mustSave = false;
        // Event listener registration
        EventManager.instance.onLevelExperiencePanelClosed.AddListener(OnLevelExperiencePanelClosed);
        EventManager.instance.onCurrencyRewardPanelClosed.AddListener(OnCurrencyRewardPanelClosed);
        EventManager.instance.onBlueprintRewardPanelClosed.AddListener(OnBlueprintRewardPanelClosed);
        EventManager.instance.onUnlockItemPanelClosed.AddListener(OnUnlockItemPanelClosed);
        
        // Header interaction stays off for as long as this object is enabled; OnDisable turns it
        // back on.
        if (UIHeader.instance)
        {
            UIHeader.instance.EnableInteraction(false);
        }

        _hideWithAnimation = false;
        // When nothing is pending, completion runs inside this call while both flags are still
        // false, so nothing is saved and the object is deactivated directly; the false result then
        // keeps both flags false.
        _hideWithAnimation = _mustSave = ShowLevelExperienceRewardPanel();
    }

    private void OnDisable()
    {
        // Event listener unregistration
        EventManager.instance.onLevelExperiencePanelClosed.RemoveListener(OnLevelExperiencePanelClosed);
        EventManager.instance.onCurrencyRewardPanelClosed.RemoveListener(OnCurrencyRewardPanelClosed);
        EventManager.instance.onBlueprintRewardPanelClosed.RemoveListener(OnBlueprintRewardPanelClosed);
        EventManager.instance.onUnlockItemPanelClosed.RemoveListener(OnUnlockItemPanelClosed);
        
        if (UIHeader.instance)
        {
            UIHeader.instance.EnableInteraction(true);
        }
    }

    /// <summary>
    /// Each step returns true when it opened a panel, and the chain then waits for that panel's
    /// close event; false comes back only after the last step found nothing and completion already
    /// ran.
    /// </summary>
    private bool ShowLevelExperienceRewardPanel()
    {
        if (UILevelExperienceRewardPanel.IsExperiencePending())
        {
            levelExperienceRewardPanel.gameObject.SetActive(true);
            return true;
        }
        
        return ShowCurrencyRewardPanel();
    }

    private bool ShowCurrencyRewardPanel()
    {
        if (UICurrencyRewardPanel.IsCurrencyRewardPending())
        {
            currencyRewardPanel.gameObject.SetActive(true);
            return true;
        }

        return ShowBlueprintRewardPanel();
    }

    private bool ShowBlueprintRewardPanel()
    {
        if (UIBlueprintRewardPanel.IsRewardPending())
        {
            if (UIHeader.instance != null)
            {
                // The header is hidden only for the blueprint and item panels, and completion
                // shows it again with Show(0f).
                UIHeader.instance.Hide(0.5f);
            }
            blueprintRewardPanel.gameObject.SetActive(true);
            return true;
        }

        return ShowItemUnlockPanel();
    }
    
    private bool ShowItemUnlockPanel()
    {
        // The previous list is emptied first, and then the reference is replaced by the list
        // returned by GetReadyToUnlockItems.
        _justUnlockedItems.Clear();
        if (UIUnlockItemPanel.IsAnythingPending())
        {
            _justUnlockedItems = UIUnlockItemPanel.GetReadyToUnlockItems();
            if (UIHeader.instance != null)
            {
                UIHeader.instance.Hide(0.5f);
            }
            unlockItemPanel.gameObject.SetActive(true);
            return true;
        }
        
        // Reached only when no later reward is pending, so this is where the chain ends for a
        // panel whose successors are all empty.
        OnPendingRewardsComplete();
        return false;
    }

    private void OnPendingRewardsComplete()
    {
        // Example: only currency pending. Currency opens and returns true, so _mustSave is true;
        // on close the blueprint and item steps find nothing, so this saves, sends no item events
        // because the list is empty, shows the header and plays the hide animation.
        if (_mustSave)
        {
            PlayerStats.instance.Save(true);
            _mustSave = false;
            
            for (int i = 0; i < _justUnlockedItems.Count; i++)
            {
                PlayerItemData playerItemData = _justUnlockedItems[i];
                DeltaDNAManager.SendUnlockedItemEvent(playerItemData);
            }
        }
        
        _justUnlockedItems.Clear();
        if (UIHeader.instance != null)
        {
            UIHeader.instance.UpdateMessages();
            UIHeader.instance.Show(0f);
        }
        // Raised before the object hides, so listeners run while it is still active.
        EventManager.instance.onPendingRewardsClosed.Invoke();
        if (_hideWithAnimation)
        {
            hideAnimation.Play();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Close handlers drop the chain's return value; they only resume at the next step.
    /// </summary>
    private void OnLevelExperiencePanelClosed()
    {
        ShowCurrencyRewardPanel();
    }

    private void OnCurrencyRewardPanelClosed()
    {
        ShowBlueprintRewardPanel();
    }

    private void OnBlueprintRewardPanelClosed()
    {
        ShowItemUnlockPanel();
    }
    
     /// <summary>
     /// The unlock panel is the last step, so closing it goes straight to completion.
     /// </summary>
     private void OnUnlockItemPanelClosed()
    {
        OnPendingRewardsComplete();
    }
}
