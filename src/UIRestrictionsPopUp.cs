/*
 * A pop-up form that lists the restrictions a caller places in restrictions before showing it,
 * with one row per restriction checked against the player's equipment. When the only restriction
 * asks for a weapon the player has unlocked, it offers a button that equips that weapon directly;
 * otherwise it offers a route to the armory. The list is emptied in OnDisable, so it must be
 * filled again for every opening.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System.Collections.Generic;

public class UIRestrictionsPopUp : UIForm
{
    public Button buttonEquip;
    public Image imageButtonEquip;
    public Text textButtonEquip;
    public Button buttonArmory;

    public Transform restrictionsContainer;
    public UIRestrictionRow restrictionRowPrefab;

    // private
    private PlayerItemData _itemToEquip;

    // to show
    [HideInInspector]
    public List<RestrictionData> restrictions = new List<RestrictionData>();

    void OnEnable()
    {
        UpdateInfo();
    }

    void OnDisable()
    {
        restrictions.Clear();
    }

    void UpdateInfo()
    {
        restrictionsContainer.DestroyChildren();

        for (int i = 0; i < restrictions.Count; ++i)
        {
            UIRestrictionRow row = Instantiate(restrictionRowPrefab);
            row.restriction = restrictions[i];
            row.transform.SetParent(restrictionsContainer, false);
            row.CheckRestricionMeetingsWithPlayerEquipment();
        }

        //Button
        _itemToEquip = null;
        // The equip shortcut is chosen only for exactly one weapon restriction whose weapon is not
        // locked. Any other count or type leaves _itemToEquip null and shows the armory button.
        if (restrictions.Count == 1)
        {
            RestrictionData r = restrictions[0];
            if (r.restrictionType == RestrictionData.RestrictionType.Weapon && !r.weapon.GetProgress().locked)
            {
                _itemToEquip = r.weapon;
            }
        }

        if (_itemToEquip != null)
        {
            buttonArmory.gameObject.SetActive(false);
            buttonEquip.gameObject.SetActive(true);
            textButtonEquip.text = _itemToEquip.GetLocalizedName();
            imageButtonEquip.sprite = _itemToEquip.scrollSprite;
            imageButtonEquip.material = _itemToEquip.scrollMaterial;
        }
        else
        {
            buttonArmory.gameObject.SetActive(true);
            buttonEquip.gameObject.SetActive(false);
        }
    }

    public void OnArmoryButtonClick()
    {
        // Store the restrictions again to keep them when this panel hide
        UIArmory.restrictions.Clear();
        // The copy is made before PopForm because, if closing disables this form, OnDisable
        // empties restrictions.
        UIArmory.restrictions.AddRange(restrictions);

        PopForm();

        MenuManager.instance.Push(MenuManager.Type.Armory);
    }

    public void OnEquipButtonClick()
    {
        if (_itemToEquip != null)
        {
            // The equip is saved, reported to analytics and broadcast through onItemEquipped
            // before the form closes. Without an item the click does nothing.
            PlayerStats.instance.Equip(_itemToEquip);
            PlayerStats.instance.Save(false);
            DeltaDNAManager.SendEquipItemEvent(_itemToEquip);

            EventManager.instance.onItemEquipped.Invoke(_itemToEquip);

            PopForm();
        }
    }
}
