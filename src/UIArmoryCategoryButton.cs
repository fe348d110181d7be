/*
 * A category button for one item type. It sets its label to the localized type name once,
 * refreshes its badge on every enable with the same new-or-upgradable rule as the category tiles,
 * and on click raises onItemSubScrollSelected with its type, which UIArmory maps to a category
 * view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIArmoryCategoryButton : MonoBehaviour
{
    public PlayerItemData.Type itemType;
    public Text text;
    public Button button;
    public UINotification notification;

    void Start()
    {
        text.text = PlayerItemData.GetItemTypeLocalizedName(itemType);
    }

    void OnEnable()
    {
        bool enableNotification = false;
        bool hasNewItem = false;
        List<PlayerItemData> items = InventoryData.instance.GetPlayerItemsByType(itemType);
        for (int i = 0; i < items.Count; ++i)
        {
            PlayerItemData item = items[i];
            PlayerStats.PlayerItemProgress progress = item.GetProgress();
            // One new or upgradable item is enough to show the badge.
            enableNotification |= (progress.isNew || progress.CanUpgrade());
            hasNewItem |= progress.isNew;
        }
        notification.gameObject.SetActive(enableNotification);
        notification.isUpgrade = !hasNewItem;
    }

    public void OnButtonClick()
    {
        EventManager.instance.onItemSubScrollSelected.Invoke(itemType);
    }
}
