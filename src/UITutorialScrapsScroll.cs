/*
 * Picks the weapon a scraps tutorial should point at, then enables the tutorial. Update waits
 * until the scroll has child items. If the equipped weapon is below max level and cannot upgrade,
 * the tutorial starts at once. Otherwise the first weapon in max-DPS order that is locked, or
 * below max level and not upgradable, becomes the target and the scroll centers on it; the
 * tutorial starts when onItemScrollSelected reports that same item. A non-null _targetItem stops
 * further searching.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.Events;
using System.Collections.Generic;

public class UITutorialScrapsScroll : MonoBehaviour
{
    public UITutorial tutorial;
    public UIItemsScroll scroll;

    private PlayerItemData _targetItem;

    void OnEnable()
    {
        EventManager.instance.onItemScrollSelected.AddListener(OnItemScrollSelected);
    }

    void OnDisable()
    {
        EventManager.instance.onItemScrollSelected.RemoveListener(OnItemScrollSelected);
    }

    void OnItemScrollSelected(PlayerItemData item)
    {
        if (item == _targetItem)
        {
            tutorial.enabled = true;
            enabled = false;
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (_targetItem != null)
        {
            return;
        }

        // If no weapon qualifies, _targetItem stays null and the search repeats every frame.
        if (scroll.scroll.content.childCount > 0)
        {
            //Check for selected weapon
            PlayerItemData equippedWeapon = PlayerStats.instance.equippedWeapon.item;
            PlayerStats.PlayerItemProgress progress = equippedWeapon.GetProgress();
            if (progress.level < equippedWeapon.maxLevel && !progress.CanUpgrade())
            {
                _targetItem = equippedWeapon;
                    
                tutorial.enabled = true;
                enabled = false;
                gameObject.SetActive(false);
                return;
            }

            List<WeaponData> weapons = InventoryData.instance.GetWeaponsOrderedByMaxDPS();
            // Checks run per weapon in list order, so the first weapon that meets either condition
            // wins; locking comes first only within a single weapon.
            for (int i = 0; i < weapons.Count; i++)
            {
                WeaponData weapon = weapons[i];
                PlayerStats.PlayerItemProgress weaponProgress = weapon.GetProgress();
                
                //Locking will has priority
                if (weaponProgress.locked)
                {
                    _targetItem = weapon;

                    scroll.CenterToItem(weapon, true);
                    break;
                }
                
                //Then upgrading
                if (weaponProgress.level < weapon.maxLevel && !weaponProgress.CanUpgrade())
                {
                    _targetItem = weapon;

                    scroll.CenterToItem(weapon, true);
                    break;
                }
            }
        }
    }
}
