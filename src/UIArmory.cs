/*
 * The armory menu. Show picks a category view from the menu type, and while the menu is enabled,
 * category button selections switch the view too. Each view sets the category panel to its info
 * state, chooses the preview (grenades get their own), loads that type's items into the scroll and
 * titles the back button. OnEnable also takes over the static restrictions list and the DPS-popup
 * flag, and clears both. When that flag is set, it offers one random pack containing a locked
 * weapon blueprint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIArmory : UIMenu
{
    /// <summary>
    /// Set by other code before the menu opens; read and reset on every enable.
    /// </summary>
    public static bool comesFromDpsPopup = false;
    /// <summary>
    /// A static hand-off list: other code fills it, OnEnable copies it into the restrictions panel
    /// and then empties it.
    /// </summary>
    public static List<RestrictionData> restrictions = new List<RestrictionData>();

    /// <summary>
    /// Static and set only to true, so the pack offer is made at most once while the class stays
    /// loaded.
    /// </summary>
    private static bool _didShowIAPPackFromDpsPopup = false;

    public Transform categories;
    public UIArmoryCategoryPanel categoryPanel;
    public UIArmoryRestrictions restrictionsPanel;
    public UIItemsScroll scroll;
    public UIPackShopInfo packShopInfo;
    public Text backButtonText;

    void OnEnable()
    {
        if (comesFromDpsPopup)
        {
            if (!_didShowIAPPackFromDpsPopup)
            {
                // Keeps only Pack offers with at least one weapon blueprint whose progress is
                // locked. The break adds each pack once, even when it holds several locked
                // weapons.
                List<IAPData> iaps = InventoryData.instance.GetAvailableIAPs();
                List<IAPData> acceptedIAPs = new List<IAPData>();
                for (int i = 0; i < iaps.Count; ++i)
                {
                    IAPData iap = iaps[i];
                    if (iap.iapType == IAPData.Type.Pack)
                    {
                        // check if any weapon blueprint in the pack is locked
                        for (int j = 0; j < iap.pack.blueprints.Count; ++j)
                        {
                            Blueprint bp = iap.pack.blueprints[j];
                            if (bp.playerItem.GetItemType() == PlayerItemData.Type.Weapon
                                && bp.playerItem.GetProgress().locked)
                            {
                                acceptedIAPs.Add(iap);
                                break;
                            }
                        }
                    }
                }
                if (acceptedIAPs.Count > 0)
                {
                    // The integer overload of Random.Range excludes the max, so any accepted pack
                    // can be picked. With 3 packs, the index is 0, 1 or 2.
                    IAPData packData = acceptedIAPs[Random.Range(0, acceptedIAPs.Count)];
                    packShopInfo.packData = packData;
                    StartCoroutine(ShowPackShopInfo());
                    // Set as the delayed push is scheduled, not when the form appears.
                    _didShowIAPPackFromDpsPopup = true;
                }
            }
        }
        // Reset even when no pack was offered, so the popup path applies only to the enable right
        // after the flag was set.
        comesFromDpsPopup = false;

        categoryPanel.gameObject.SetActive(true);

        // Update restrictions
        restrictionsPanel.restrictions.Clear();
        // Copied before the static list is cleared below; the panel shows only when there is at
        // least one restriction, and UpdateInfo rebuilds its rows from the copy.
        restrictionsPanel.restrictions.AddRange(restrictions);
        restrictionsPanel.gameObject.SetActive(restrictions.Count > 0);
        restrictionsPanel.UpdateInfo();
        restrictions.Clear();

        // Added here and removed in OnDisable, so each enable registers one listener and repeated
        // opens do not stack handlers.
        EventManager.instance.onItemSubScrollSelected.AddListener(OnItemSubScrollSelected);
    }

    void OnDisable()
    {
        EventManager.instance.onItemSubScrollSelected.RemoveListener(OnItemSubScrollSelected);
    }

    private IEnumerator ShowPackShopInfo()
    {
        yield return new WaitForSeconds(0.8f);
        packShopInfo.PushForm();
    }

    /// <summary>
    /// Maps a category button's type to its view; types not listed are ignored.
    /// </summary>
    private void OnItemSubScrollSelected(PlayerItemData.Type itemType)
    {
        switch (itemType)
        {
            case PlayerItemData.Type.Armor:
                ShowArmors();
                break;
            case PlayerItemData.Type.Bandana:
                ShowBandanas();
                break;
            case PlayerItemData.Type.Boots:
                ShowBoots();
                break;
            case PlayerItemData.Type.Glasses:
                ShowGlasses();
                break;
            case PlayerItemData.Type.Legs:
                ShowLegs();
                break;
            case PlayerItemData.Type.Trunk:
                ShowTrunks();
                break;
            case PlayerItemData.Type.Weapon:
                ShowWeapons();
                break;
            case PlayerItemData.Type.Grenade:
                ShowGrenades();
                break;
        }
    }

    /// <summary>
    /// When returning via a popped menu, the category view is left as it was instead of being
    /// reloaded; the menu is activated in either case.
    /// </summary>
    public override void Show(MenuManager.Type type, bool comesFromPopMenu)
    {
        if (!comesFromPopMenu)
        {
            switch (type)
            {
                case MenuManager.Type.Armory:
                    ShowCategoryList();
                    break;
                case MenuManager.Type.ArmoryWeapon:
                    ShowWeapons();
                    break;
                case MenuManager.Type.ArmoryTrunk:
                    ShowTrunks();
                    break;
                case MenuManager.Type.ArmoryArmor:
                    ShowArmors();
                    break;
                case MenuManager.Type.ArmoryLegs:
                    ShowLegs();
                    break;
                case MenuManager.Type.ArmoryBoots:
                    ShowBoots();
                    break;
                case MenuManager.Type.ArmoryBandana:
                    ShowBandanas();
                    break;
                case MenuManager.Type.ArmoryGlasses:
                    ShowGlasses();
                    break;
                case MenuManager.Type.ArmoryGrenade:
                    ShowGrenades();
                    break;
                default:
                    break;
            }
        }
        gameObject.SetActive(true);
    }

    private void ShowCategoryList()
    {
        categoryPanel.ShowCategoryList();
    }

    private void ShowCategoryInfo()
    {
        categoryPanel.ShowCategoryInfo();
    }

    private void ShowArmors()
    {
        ShowCategoryInfo();
        categoryPanel.ShowFullPreview();
        scroll.LoadItems(InventoryData.instance.GetPlayerItemsByTypeOrderedByUnlockLevel(PlayerItemData.Type.Armor));
        backButtonText.text = PlayerItemData.GetItemTypeLocalizedName(PlayerItemData.Type.Armor);
    }

    private void ShowBandanas()
    {
        ShowCategoryInfo();
        categoryPanel.ShowFullPreview();
        scroll.LoadItems(InventoryData.instance.GetPlayerItemsByTypeOrderedByUnlockLevel(PlayerItemData.Type.Bandana));
        backButtonText.text = PlayerItemData.GetItemTypeLocalizedName(PlayerItemData.Type.Bandana);
    }

    private void ShowBoots()
    {
        ShowCategoryInfo();
        categoryPanel.ShowFullPreview();
        scroll.LoadItems(InventoryData.instance.GetPlayerItemsByTypeOrderedByUnlockLevel(PlayerItemData.Type.Boots));
        backButtonText.text = PlayerItemData.GetItemTypeLocalizedName(PlayerItemData.Type.Boots);
    }

    private void ShowGlasses()
    {
        ShowCategoryInfo();
        categoryPanel.ShowFullPreview();
        scroll.LoadItems(InventoryData.instance.GetPlayerItemsByTypeOrderedByUnlockLevel(PlayerItemData.Type.Glasses));
        backButtonText.text = PlayerItemData.GetItemTypeLocalizedName(PlayerItemData.Type.Glasses);
    }

    private void ShowGrenades()
    {
        ShowCategoryInfo();
        // Grenades use their own preview; every other category uses the full preview.
        categoryPanel.ShowGrenadePreview();
        scroll.LoadItems(InventoryData.instance.GetPlayerItemsByTypeOrderedByUnlockLevel(PlayerItemData.Type.Grenade));
        backButtonText.text = PlayerItemData.GetItemTypeLocalizedName(PlayerItemData.Type.Grenade);
    }

    private void ShowLegs()
    {
        ShowCategoryInfo();
        categoryPanel.ShowFullPreview();
        scroll.LoadItems(InventoryData.instance.GetPlayerItemsByTypeOrderedByUnlockLevel(PlayerItemData.Type.Legs));
        backButtonText.text = PlayerItemData.GetItemTypeLocalizedName(PlayerItemData.Type.Legs);
    }

    private void ShowTrunks()
    {
        ShowCategoryInfo();
        categoryPanel.ShowFullPreview();
        scroll.LoadItems(InventoryData.instance.GetPlayerItemsByTypeOrderedByUnlockLevel(PlayerItemData.Type.Trunk));
        backButtonText.text = PlayerItemData.GetItemTypeLocalizedName(PlayerItemData.Type.Trunk);
    }

    /// <summary>
    /// Weapons are ordered by max DPS rather than by unlock level. ConvertAll with an identity
    /// lambda only widens the element type to PlayerItemData for LoadItems. The tutorial event is
    /// sent each time the weapon list opens.
    /// </summary>
    private void ShowWeapons()
    {
        ShowCategoryInfo();
        categoryPanel.ShowFullPreview();
        scroll.LoadItems(InventoryData.instance.GetWeaponsOrderedByMaxDPS().ConvertAll<PlayerItemData>(x => x));
        backButtonText.text = PlayerItemData.GetItemTypeLocalizedName(PlayerItemData.Type.Weapon);
        DeltaDNAManager.SendFTUE("Tutorial_Weapon");
    }

    /// <summary>
    /// Sorts in place by ascending playerLevelToUnlock: an item unlocking at level 3 comes before
    /// one at level 7.
    /// </summary>
    private void SortPlayerItemsByUnlockOrder(List<PlayerItemData> items)
    {
        items.Sort((PlayerItemData a, PlayerItemData b) => {
            return a.playerLevelToUnlock - b.playerLevelToUnlock;
        });
    }
}
