/*
 * Lists restriction rows and marks each as met or not against the player's equipment, substituting
 * the item selected in the scroll for the equipped item of its type. The owner fills restrictions
 * and calls UpdateInfo to rebuild the rows. Scroll-selection and equip events re-run the check
 * without rebuilding. Listeners are attached only while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIArmoryRestrictions : MonoBehaviour
{
    public Transform restrictionsContainer;
    public UIRestrictionRow restrictionRowPrefab;

    [HideInInspector]
    public List<RestrictionData> restrictions = new List<RestrictionData>();

    private PlayerItemData _selectedItem;
    /// <summary>
    /// Unity calls OnEnable before Start, so this flag lets Start do the first build, and only
    /// later enables rebuild in OnEnable.
    /// </summary>
    private bool _initialized = false;

    void Start()
    {
        _initialized = true;
        UpdateInfo();
    }

    void OnEnable()
    {
        // A selection from a previous visit is dropped, so checks start against the real
        // equipment.
        _selectedItem = null;
        if (_initialized)
        {
            UpdateInfo();
        }
        EventManager.instance.onItemScrollSelected.AddListener(OnItemScrollSelected);
        EventManager.instance.onItemEquipped.AddListener(OnItemEquipped);
    }

    void OnDisable()
    {
        EventManager.instance.onItemScrollSelected.RemoveListener(OnItemScrollSelected);
        EventManager.instance.onItemEquipped.RemoveListener(OnItemEquipped);
    }

    public void UpdateInfo()
    {
        restrictionsContainer.DestroyChildren();
        for (int i = 0; i < restrictions.Count; ++i)
        {
            UIRestrictionRow restrictionRow = Instantiate(restrictionRowPrefab);
            restrictionRow.restriction = restrictions[i];
            // Passing false for worldPositionStays keeps the prefab's local layout under the
            // container.
            restrictionRow.transform.SetParent(restrictionsContainer, false);
        }
        CheckRestrictions();
    }

    private void CheckRestrictions()
    {
        List<PlayerItemData> equippedItems = PlayerStats.instance.GetAllEquippedItems().ConvertAll<PlayerItemData>(x => x.item);

        // if there is _selectedItem, replace equipped item by type with _selectedItem
        if (_selectedItem != null)
        {
            // Replaces the first equipped item of the same type. When none matches, the selection
            // is simply added.
            int index = -1;
            for (int i = 0; i < equippedItems.Count; ++i)
            {
                if (equippedItems[i].GetItemType() == _selectedItem.GetItemType())
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0)
            {
                equippedItems.RemoveAt(index);
            }
            equippedItems.Add(_selectedItem);
        }

        for (int i = 0; i < restrictionsContainer.childCount; ++i)
        {
            UIRestrictionRow restrictionRow = restrictionsContainer.GetChild(i).GetComponent<UIRestrictionRow>();
            // The second argument tells each row whether the list includes a selected item that is
            // not yet equipped.
            restrictionRow.CheckRestricionMeetingsWithEquipment(equippedItems, _selectedItem != null);
        }
    }

    private void OnItemScrollSelected(PlayerItemData item)
    {
        _selectedItem = item;
        CheckRestrictions();
    }

    private void OnItemEquipped(PlayerItemData item)
    {
        // Once an item is equipped, the equipped list already reflects it, so the preview
        // substitution is cleared.
        _selectedItem = null;
        CheckRestrictions();
    }
}
