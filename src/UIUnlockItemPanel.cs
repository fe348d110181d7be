/*
 * Presents pending unlocks one popup at a time: locked items with enough blueprints, crates and
 * special events queued in PlayerStats, and the new-warehouse-items flag. OnEnable copies these
 * into local queues, and ShowNextUnlockedItem shows the head of the first non-empty queue.
 * OnClickButtonClaim removes that head, applies an item unlock, shows a flash, and after 0.5 s
 * shows the next popup. When nothing is left, the global pending lists are cleared, the panel
 * deactivates and onUnlockItemPanelClosed fires. The static methods let other code check for
 * pending work without the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization;

public class UIUnlockItemPanel : MonoBehaviour
{
    public Image glowStar1;
    public Image glowStar2;
    public Image glowText;
    public Image itemIcon;
    public Text itemNameText;

    public Transform rewardFlash;
    public Transform graphicsRoot;

    public Sprite   spriteNewItems;

    public AudioClip audioClipShow;
    public AudioClip audioClipClaim;

    private List<PlayerItemData>    _readyToUnlockItems         = new List<PlayerItemData>();
    private List<CrateData>         _readyToUnlockCrates        = new List<CrateData>();
    private List<SpecialEventData>  _readyToUnlockSpecialEvents = new List<SpecialEventData>();

    public CanvasAnimation popupAnimation;
    
    /// <summary>
    /// Scans every player item; a locked item qualifies once collected blueprints reach the
    /// requirement, so 10 of 10 qualifies and 9 of 10 does not.
    /// </summary>
    public static List<PlayerItemData> GetReadyToUnlockItems()
    {
        List<PlayerItemData> readyToUnlockItems = new List<PlayerItemData>();

        List<PlayerItemData> items = InventoryData.instance.GetAllPlayerItems();
        for (int i = 0; i < items.Count; i++)
        {
            PlayerItemData item = items[i];
            PlayerStats.PlayerItemProgress progress = item.GetProgress();
            if (progress.locked)
            {
                if (progress.blueprintsCollected >= progress.GetUpgradeBlueprintsRequired())
                {
                    readyToUnlockItems.Add(item);
                }
            }
        }
        
        return readyToUnlockItems;
    }

    public static bool IsUnlockItemPending()
    {
        return GetReadyToUnlockItems().Count > 0;
    }

    public static bool IsUnlockCratePending()
    {
        return PlayerStats.pendingUnlockCrates.Count > 0;
    }
    
    public static bool IsUnlockWarehouseItemsPending()
    {
        return PlayerStats.pendingNewWarehouseItems;
    }

    public static bool IsUnlockSpecialEventPending()
    {
        return PlayerStats.pendingUnlockSpecialEvents.Count > 0;
    }
    
    public static bool IsAnythingPending()
    {
        return IsUnlockItemPending() || IsUnlockCratePending() || IsUnlockWarehouseItemsPending();
    }
    
    void OnEnable()
    {
        _readyToUnlockItems.Clear();
        _readyToUnlockItems = GetReadyToUnlockItems();
        
        _readyToUnlockCrates.Clear();
        for (int i = 0; i < PlayerStats.pendingUnlockCrates.Count; i++)
        {
            CrateData.Type type = PlayerStats.pendingUnlockCrates[i];
            // Each queued crate type is looked up on its own, so a type listed twice gives two
            // popups.
            _readyToUnlockCrates.Add(InventoryData.instance.GetCrateByType(type));
        }
        
        _readyToUnlockSpecialEvents.Clear();
        for (int i = 0; i < PlayerStats.pendingUnlockSpecialEvents.Count; i++)
        {
            SpecialEventData specialEvent = PlayerStats.pendingUnlockSpecialEvents[i];
            // Copied so that claims shrink only this local queue; the global list is cleared once
            // all popups are done.
            _readyToUnlockSpecialEvents.Add(specialEvent);
        }

        ShowNextUnlockedItem();
    }

    void ShowNextUnlockedItem()
    {
        // Fixed priority: items, then crates, then the warehouse flag, then special events. Only
        // the head of a queue is shown.
        if (_readyToUnlockItems.Count > 0)
        {
            PlayerItemData item = _readyToUnlockItems[0];
            RarityData rarity = InventoryData.instance.GetRarityByType(item.rarity);
            ShowPopupAnimation(item.GetLocalizedName(), item.cardSprite, item.cardMaterial, rarity.color);
        }
        else if (_readyToUnlockCrates.Count > 0)
        {
            CrateData crate = _readyToUnlockCrates[0];
            ShowPopupAnimation(crate.GetLocalizedName(), crate.sprite, null, crate.textColor);
        }
        else if (PlayerStats.pendingNewWarehouseItems)
        {
            ShowPopupAnimation(LanguageManager.Instance.GetTextValue("CrateNewItemsUnlocked"), spriteNewItems, null, Color.white);
            // The flag is cleared as soon as it is shown, so the next call moves past it.
            PlayerStats.pendingNewWarehouseItems = false;
        }
        else if (_readyToUnlockSpecialEvents.Count > 0)
        {
            SpecialEventData specialEvent = _readyToUnlockSpecialEvents[0];
        }
        else
        {
            // Reached only when every local queue is empty and the warehouse flag is off.
            PlayerStats.pendingUnlockCrates.Clear();
            PlayerStats.pendingUnlockSpecialEvents.Clear();

            gameObject.SetActive(false);
            EventManager.instance.onUnlockItemPanelClosed.Invoke();
        }
    }

    void ShowPopupAnimation(string text, Sprite sprite, Material material, Color c)
    {
        graphicsRoot.gameObject.SetActive(true);
        
        itemNameText.text   = text;
        itemIcon.sprite     = sprite;
        itemIcon.material   = material;

        // Only the RGB of the tint is used; each graphic keeps its own alpha.
        glowStar1.color     = new Color(c.r, c.g, c.b, glowStar1.color.a);
        glowStar2.color     = new Color(c.r, c.g, c.b, glowStar2.color.a);
        glowText.color      = new Color(c.r, c.g, c.b, glowText.color.a);
        itemNameText.color  = new Color(c.r, c.g, c.b, itemNameText.color.a);

        popupAnimation.isActive = true;
        popupAnimation.Play();

        AudioManager.instance.guiSource.PlayOneShot(audioClipShow);
    }
    
    public void OnClickButtonClaim()
    {
        // Removes the head of the first non-empty queue, checked in the same order as
        // ShowNextUnlockedItem.
        if (_readyToUnlockItems.Count > 0)
        {
            PlayerItemData item = _readyToUnlockItems[0];
            _readyToUnlockItems.RemoveAt(0);

            PlayerStats.PlayerItemProgress progress = item.GetProgress();
            // The requirement is read while the item is still locked, and that amount goes to
            // RemoveBlueprints before the unlock. isNew is then raised and
            // onPlayerItemUnlockedEvent announces the item.
            progress.RemoveBlueprints(progress.GetUpgradeBlueprintsRequired());
            progress.locked     = false;
            progress.isNew      = true;

            EventManager.instance.onPlayerItemUnlockedEvent.Invoke(item);
        }
        else if (_readyToUnlockCrates.Count > 0)
        {
            _readyToUnlockCrates.RemoveAt(0);
        }
        else if (_readyToUnlockSpecialEvents.Count > 0)
        {
            _readyToUnlockSpecialEvents.RemoveAt(0);
        }

        AudioManager.instance.guiSource.PlayOneShot(audioClipClaim);
        
        rewardFlash.gameObject.SetActive(true);
        // Hides the popup graphics and shows the flash; the coroutine waits 0.5 s before the next
        // popup.
        graphicsRoot.gameObject.SetActive(false);
        StartCoroutine(ShowNextUnlockedItemCoroutine());

    }

    IEnumerator ShowNextUnlockedItemCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        ShowNextUnlockedItem();
    }
}
