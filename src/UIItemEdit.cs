using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The armory's item panel, whose buttons follow the item selected in the scroll: the upgrade
/// button, one swatch per skin and the equip button.
/// </summary>
public class UIItemEdit : MonoBehaviour
{
    public UIUpgradeItemButton upgradeItemButton;
    public Transform skinButtonsContainer;
    public UISkinButton skinButtonPrefab;
    public Button buttonEquip;

    private PlayerItemData _item;
    private PlayerItemData.PlayerItemSkin _skin;

    void OnEnable()
    {
        EventManager.instance.onItemScrollSelected.AddListener(OnItemScrollSelected);
        EventManager.instance.onItemSkinSelected.AddListener(OnItemSkinSelected);
    }

    void OnDisable()
    {
        EventManager.instance.onItemScrollSelected.RemoveListener(OnItemScrollSelected);
        EventManager.instance.onItemSkinSelected.RemoveListener(OnItemSkinSelected);
    }

    private void OnItemScrollSelected(PlayerItemData item)
    {
        _item = item;
        upgradeItemButton.item = item;

        // As in the preview: an equipped item starts on its equipped skin, any other on its default.
        PlayerStats.PlayerEquipment equipment = PlayerStats.instance.GetEquipmentByEquippedItem(item);
        PlayerItemData.PlayerItemSkin skin = (equipment != null && equipment.skin != null) ? equipment.skin : item.GetDefaultSkin();

        // Swatches are rebuilt from scratch, one for each skin of the item. They are marked here
        // rather than through onItemSkinSelected, which would reach listeners not yet told of the
        // item.
        skinButtonsContainer.DestroyChildren();
        for (int i = 0; i < item.skins.Count; ++i)
        {
            UISkinButton skinButton = Instantiate(skinButtonPrefab, skinButtonsContainer);
            skinButton.skin = item.skins[i];
            skinButton.SetSelected(item.skins[i] == skin);
        }
        OnItemSkinSelected(skin);
    }

    private void OnItemSkinSelected(PlayerItemData.PlayerItemSkin skin)
    {
        _skin = skin;
        // Equipping is offered only for an unlocked item not already worn with this skin.
        buttonEquip.gameObject.SetActive(!_item.GetProgress().locked && !PlayerStats.instance.IsEquipped(_item, _skin));
    }

    public void OnEquipButtonClick()
    {
        PlayerStats.instance.Equip(_item, _skin);
        // Saved before the event so listeners read the stored state.
        PlayerStats.instance.Save(false);
        DeltaDNAManager.SendEquipItemEvent(_item);

        EventManager.instance.onItemEquipped.Invoke(_item);
        buttonEquip.gameObject.SetActive(false);
    }
}
