/*
 * Fills the armory category tiles from the player's equipped items. Each slot gets the card sprite
 * and material for the equipped skin. Six wearable slots also get a preview, and every slot gets a
 * notification badge. The tiles refresh on each enable and again in Start, which also sends the
 * armory tutorial analytics event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIArmoryCategories : MonoBehaviour
{
    public Image weapon;
    public Image bandana;
    public Image glasses;
    public Image trunk;
    public Image armor;
    public Image legs;
    public Image boots;
    public Image grenade;
    /// <summary>
    /// Previews exist only for the six wearable slots; the weapon and grenade tiles show just their
    /// card image.
    /// </summary>
    public UIPreview bandanaPreview;
    public UIPreview glassesPreview;
    public UIPreview trunkPreview;
    public UIPreview armorPreview;
    public UIPreview legsPreview;
    public UIPreview bootsPreview;
    public UINotification weaponNotification;
    public UINotification bandanaNotification;
    public UINotification glassesNotification;
    public UINotification trunkNotification;
    public UINotification armorNotification;
    public UINotification legsNotification;
    public UINotification bootsNotification;
    public UINotification grenadeNotification;

    void OnEnable()
    {
        UpdateInfo();
    }

    void Start()
    {
        DeltaDNAManager.SendFTUE("Tutorial_Armory");
        // Unity runs OnEnable before Start, so on the first activation UpdateInfo runs twice, and
        // on later enables only once.
        UpdateInfo();
    }

    private void UpdateInfo()
    {
        PlayerStats stats = PlayerStats.instance;

        // The sprite and material both come from the equipped item for its equipped skin, so a
        // skinned item shows the skinned card.
        weapon.sprite = stats.equippedWeapon.item.GetCardSpriteBySkin(stats.equippedWeapon.skin);
        weapon.material = stats.equippedWeapon.item.GetCardMaterialBySkin(stats.equippedWeapon.skin);
        CalcNotification(PlayerItemData.Type.Weapon, weaponNotification);

        bandana.sprite = stats.equippedBandana.item.GetCardSpriteBySkin(stats.equippedBandana.skin);
        bandana.material = stats.equippedBandana.item.GetCardMaterialBySkin(stats.equippedBandana.skin);
        // Each preview gets a fresh PlayerEquipment built from the equipped item and skin.
        bandanaPreview.SetEquipment(new PlayerStats.PlayerEquipment(stats.equippedBandana.item, stats.equippedBandana.skin));
        CalcNotification(PlayerItemData.Type.Bandana, bandanaNotification);

        glasses.sprite = stats.equippedGlasses.item.GetCardSpriteBySkin(stats.equippedGlasses.skin);
        glasses.material = stats.equippedGlasses.item.GetCardMaterialBySkin(stats.equippedGlasses.skin);
        glassesPreview.SetEquipment(new PlayerStats.PlayerEquipment(stats.equippedGlasses.item, stats.equippedGlasses.skin));
        CalcNotification(PlayerItemData.Type.Glasses, glassesNotification);

        trunk.sprite = stats.equippedTrunk.item.GetCardSpriteBySkin(stats.equippedTrunk.skin);
        trunk.material = stats.equippedTrunk.item.GetCardMaterialBySkin(stats.equippedTrunk.skin);
        trunkPreview.SetEquipment(new PlayerStats.PlayerEquipment(stats.equippedTrunk.item, stats.equippedTrunk.skin));
        CalcNotification(PlayerItemData.Type.Trunk, trunkNotification);

        armor.sprite = stats.equippedArmor.item.GetCardSpriteBySkin(stats.equippedArmor.skin);
        armor.material = stats.equippedArmor.item.GetCardMaterialBySkin(stats.equippedArmor.skin);
        armorPreview.SetEquipment(new PlayerStats.PlayerEquipment(stats.equippedArmor.item, stats.equippedArmor.skin));
        CalcNotification(PlayerItemData.Type.Armor, armorNotification);

        legs.sprite = stats.equippedLegs.item.GetCardSpriteBySkin(stats.equippedLegs.skin);
        legs.material = stats.equippedLegs.item.GetCardMaterialBySkin(stats.equippedLegs.skin);
        legsPreview.SetEquipment(new PlayerStats.PlayerEquipment(stats.equippedLegs.item, stats.equippedLegs.skin));
        CalcNotification(PlayerItemData.Type.Legs, legsNotification);

        boots.sprite = stats.equippedBoots.item.GetCardSpriteBySkin(stats.equippedBoots.skin);
        boots.material = stats.equippedBoots.item.GetCardMaterialBySkin(stats.equippedBoots.skin);
        bootsPreview.SetEquipment(new PlayerStats.PlayerEquipment(stats.equippedBoots.item, stats.equippedBoots.skin));
        CalcNotification(PlayerItemData.Type.Boots, bootsNotification);

        grenade.sprite = stats.equippedGrenade.item.GetCardSpriteBySkin(stats.equippedGrenade.skin);
        grenade.material = stats.equippedGrenade.item.GetCardMaterialBySkin(stats.equippedGrenade.skin);
        CalcNotification(PlayerItemData.Type.Grenade, grenadeNotification);
    }

    /// <summary>
    /// The badge shows if any item of the type is new or upgradable. isUpgrade is true only when no
    /// item is new, so "new" takes precedence. One new and two upgradable items show the badge with
    /// isUpgrade false. An empty list hides the badge and leaves isUpgrade true.
    /// </summary>
    private void CalcNotification(PlayerItemData.Type itemType, UINotification notification)
    {
        bool enableNotification = false;
        bool hasNewItem = false;
        List<PlayerItemData> items = InventoryData.instance.GetPlayerItemsByType(itemType);
        for (int i = 0; i < items.Count; ++i)
        {
            PlayerItemData item = items[i];
            PlayerStats.PlayerItemProgress progress = item.GetProgress();
            enableNotification |= (progress.isNew || progress.CanUpgrade());
            hasNewItem |= progress.isNew;
        }
        notification.gameObject.SetActive(enableNotification);
        notification.isUpgrade = !hasNewItem;
    }
}
