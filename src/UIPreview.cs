/*
 * Draws the character preview as a base image with one Image layered on it per equipment slot.
 * Each layer takes its sprite and material from the item's skin, and is scaled and aligned to the
 * base. While listenToScroll is set, scrolling to an item or picking a skin swaps that item into
 * its slot, and a sub-scroll selection reloads the whole equipped set. Equip and unlock events
 * refresh only when they concern the item shown. A 3D ribbon found by tag can replace the 2D
 * ribbon image; it is repositioned every LateUpdate and tinted with the bandana skin's ribbon
 * color. Unlocked pieces that are not equipped can carry a looping glow.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIPreview : MonoBehaviour
{
    public Material unequippedMaterial;
    public Image baseImage;
    public Image ribbonImage;
    public Image weaponPreviewImage;
    public Image bandanaPreviewImage;
    public Image glassesPreviewImage;
    public Image trunkPreviewImage;
    public Image armorPreviewImage;
    public Image legsPreviewImage;
    public Image bootsPreviewImage;
    /// <summary>
    /// Enables the looping highlight added by CheckEquipAlert.
    /// </summary>
    public bool glowOnUnequipped;
    
    public bool useRibbon3D;
    public Transform ribbon3DDummy;
    
    public CanvasGroup canvasGroup;
    /// <summary>
    /// Gates only the registration in OnEnable; OnDisable removes the listeners either way.
    /// </summary>
    public bool listenToScroll = true;
    public bool updateEquipmentSetOnEnable = true;
    
    /// <summary>
    /// Looked up again by tag on each UpdateRibbon3DPosition call; null when useRibbon3D is off or
    /// no tagged object exists.
    /// </summary>
    private Ribbon3D _ribbon3D;
    /// <summary>
    /// Item and skin from the last scroll or skin selection, which UpdateEquipment combines into
    /// one equipment.
    /// </summary>
    private PlayerItemData _item;
    private PlayerItemData.PlayerItemSkin _skin;

    private void OnEnable()
    {
        if (listenToScroll)
        {
            EventManager.instance.onItemScrollSelected.AddListener(OnItemScrollSelected);
            EventManager.instance.onItemSkinSelected.AddListener(OnItemSkinSelected);
            EventManager.instance.onItemSubScrollSelected.AddListener(OnItemSubScrollSelected);
            EventManager.instance.onItemEquipped.AddListener(OnItemEquipped);
            EventManager.instance.onPlayerItemUnlockedEvent.AddListener(OnPlayerItemUnlocked);

        }
        // Converts the sprite's pixel pivot into a normalized pivot. For example, pivot (64, 16)
        // in a 128x128 rect gives (0.5, 0.125), so the rect pivots at the sprite's own pivot
        // point.
        Vector2 imagePivot = new Vector2(baseImage.sprite.pivot.x / baseImage.sprite.rect.size.x, baseImage.sprite.pivot.y / baseImage.sprite.rect.size.y);
        baseImage.rectTransform.pivot = imagePivot;
        if (useRibbon3D)
        {
            ribbonImage.gameObject.SetActive(false);
        }

        // Runs before the equipment set, so that SetBandana can color a ribbon found here.
        UpdateRibbon3DPosition();
        if (updateEquipmentSetOnEnable)
        {
            UpdateAllEquipmentSet();
        }
    }

    private void OnDisable()
    {
        EventManager.instance.onItemScrollSelected.RemoveListener(OnItemScrollSelected);
        EventManager.instance.onItemSkinSelected.RemoveListener(OnItemSkinSelected);
        EventManager.instance.onItemSubScrollSelected.RemoveListener(OnItemSubScrollSelected);
        EventManager.instance.onItemEquipped.RemoveListener(OnItemEquipped);
        EventManager.instance.onPlayerItemUnlockedEvent.RemoveListener(OnPlayerItemUnlocked);


        // The ribbon is a separate scene object, so it is switched off explicitly when this
        // preview goes away.
        if (_ribbon3D != null)
        {
            _ribbon3D.EnableRibbon(false);
        }
    }

    /// <summary>
    /// Restores every slot from PlayerStats' equipped items, replacing any previewed item or skin
    /// in the slots.
    /// </summary>
    public void UpdateAllEquipmentSet()
    {
        SetWeapon(PlayerStats.instance.equippedWeapon);
        SetBandana(PlayerStats.instance.equippedBandana);
        SetGlasses(PlayerStats.instance.equippedGlasses);
        SetTrunk(PlayerStats.instance.equippedTrunk);
        SetArmor(PlayerStats.instance.equippedArmor);
        SetLegs(PlayerStats.instance.equippedLegs);
        SetBoots(PlayerStats.instance.equippedBoots);
    }

    public void UpdateRibbon3DPosition()
    {
        if (useRibbon3D)
        {
            GameObject ribbon3DObj = GameObject.FindGameObjectWithTag("PreviewBandana");
            _ribbon3D = ribbon3DObj ? ribbon3DObj.GetComponent<Ribbon3D>() : null;
            if (_ribbon3D != null)
            {
                // The dummy's position is passed as screen coordinates and converted through the
                // main camera; z is then forced to 0.
                Vector3 pos = Camera.main.ScreenToWorldPoint(ribbon3DDummy.position);
                pos.z = 0f;
                
                _ribbon3D.EnableRibbon(true);
                _ribbon3D.transform.position = pos;
            }
        }
    }
    
    private void SetWeapon(PlayerStats.PlayerEquipment equipment)
    {
        weaponPreviewImage.sprite = equipment.item.GetPreviewSpriteBySkin(equipment.skin);
        weaponPreviewImage.material = equipment.item.GetPreviewMaterialBySkin(equipment.skin);
        FitPreviewImage(weaponPreviewImage);
        CheckEquipAlert(equipment, weaponPreviewImage);
    }
    
    private void SetBandana(PlayerStats.PlayerEquipment equipment)
    {
        bandanaPreviewImage.sprite = equipment.item.GetPreviewSpriteBySkin(equipment.skin);
        bandanaPreviewImage.material = equipment.item.GetPreviewMaterialBySkin(equipment.skin);
        FitPreviewImage(bandanaPreviewImage);
        CheckEquipAlert(equipment, bandanaPreviewImage);
        
        // The 2D ribbon gets its color even when hidden for the 3D ribbon, and the 3D ribbon
        // copies that color.
        ribbonImage.color = equipment.item.GetRibbonColorBySkin(equipment.skin);
        if (_ribbon3D != null)
        {
            _ribbon3D.SetColor(ribbonImage.color);
        }
    }
    
    private void SetGlasses(PlayerStats.PlayerEquipment equipment)
    {
        glassesPreviewImage.sprite = equipment.item.GetPreviewSpriteBySkin(equipment.skin);
        glassesPreviewImage.material = equipment.item.GetPreviewMaterialBySkin(equipment.skin);
        FitPreviewImage(glassesPreviewImage);
        CheckEquipAlert(equipment, glassesPreviewImage);
    }
    
    private void SetTrunk(PlayerStats.PlayerEquipment equipment)
    {
        trunkPreviewImage.sprite = equipment.item.GetPreviewSpriteBySkin(equipment.skin);
        trunkPreviewImage.material = equipment.item.GetPreviewMaterialBySkin(equipment.skin);
        FitPreviewImage(trunkPreviewImage);
        CheckEquipAlert(equipment, trunkPreviewImage);
    }
    
    private void SetArmor(PlayerStats.PlayerEquipment equipment)
    {
        armorPreviewImage.sprite = equipment.item.GetPreviewSpriteBySkin(equipment.skin);
        armorPreviewImage.material = equipment.item.GetPreviewMaterialBySkin(equipment.skin);
        FitPreviewImage(armorPreviewImage);
        CheckEquipAlert(equipment, armorPreviewImage);
    }
    
    private void SetLegs(PlayerStats.PlayerEquipment equipment)
    {
        legsPreviewImage.sprite = equipment.item.GetPreviewSpriteBySkin(equipment.skin);
        legsPreviewImage.material = equipment.item.GetPreviewMaterialBySkin(equipment.skin);
        FitPreviewImage(legsPreviewImage);
        CheckEquipAlert(equipment, legsPreviewImage);
    }
    
    private void SetBoots(PlayerStats.PlayerEquipment equipment)
    {
        bootsPreviewImage.sprite = equipment.item.GetPreviewSpriteBySkin(equipment.skin);
        bootsPreviewImage.material = equipment.item.GetPreviewMaterialBySkin(equipment.skin);
        FitPreviewImage(bootsPreviewImage);
        CheckEquipAlert(equipment, bootsPreviewImage);
    }
    
    /// <summary>
    /// Routes to the setter for the item's slot; a type not listed in the switch changes nothing.
    /// </summary>
    public void SetEquipment(PlayerStats.PlayerEquipment equipment)
    {
        switch (equipment.item.GetItemType())
        {
            case PlayerItemData.Type.Armor: SetArmor(equipment); break;
            case PlayerItemData.Type.Bandana: SetBandana(equipment); break;
            case PlayerItemData.Type.Boots: SetBoots(equipment); break;
            case PlayerItemData.Type.Glasses: SetGlasses(equipment); break;
            case PlayerItemData.Type.Legs: SetLegs(equipment); break;
            case PlayerItemData.Type.Trunk: SetTrunk(equipment); break;
            case PlayerItemData.Type.Weapon: SetWeapon(equipment); break;
        }
    }

    /// <summary>
    /// Keeps the 3D ribbon following the dummy every frame, which also repeats the tag search every
    /// frame.
    /// </summary>
    private void LateUpdate()
    {
        UpdateRibbon3DPosition();
    }

    private void UpdateEquipment()
    {
        // Builds a temporary equipment from the previewed item and skin; it does not equip
        // anything.
        PlayerStats.PlayerEquipment equipment = new PlayerStats.PlayerEquipment(_item, _skin);
        SetEquipment(equipment);
    }
    
    private void OnItemScrollSelected(PlayerItemData item)
    {
        // An equipped item keeps its equipped skin; otherwise the item's default skin is shown.
        PlayerStats.PlayerEquipment equipment = PlayerStats.instance.GetEquipmentByEquippedItem(item);
        _item = item;
        if (equipment != null && equipment.skin != null)
        {
            _skin = equipment.skin;
        }
        else
        {
            _skin = _item.GetDefaultSkin();
        }
        UpdateEquipment();
    }
    
    private void OnItemSkinSelected(PlayerItemData.PlayerItemSkin skin)
    {
        _skin = skin;
        UpdateEquipment();
    }
    
    private void OnItemSubScrollSelected(PlayerItemData.Type type)
    {
        UpdateAllEquipmentSet();
    }
    
    /// <summary>
    /// Refreshes only the previewed item, so its glow updates when it becomes equipped.
    /// </summary>
    private void OnItemEquipped(PlayerItemData item)
    {
        if (_item == item)
        {
            UpdateEquipment();
        }
    }
    
    private void OnPlayerItemUnlocked(PlayerItemData item)
    {
        if (_item == item)
        {
            UpdateEquipment();
        }
    }

    /// <summary>
    /// An empty slot is hidden. Otherwise the piece is set to native size and scaled by the base's
    /// display-to-sprite ratio, the smaller of the width and height ratios. Example: a 200x400 base
    /// sprite shown in a 100x300 rect gives min(0.5, 0.75) = 0.5, so a 80x60 piece shows as 40x30
    /// and keeps its proportion to the base art.
    /// </summary>
    private void FitPreviewImage(Image img)
    {
        Sprite defaultSprite = img.sprite;

        if (defaultSprite == null)
        {
            img.enabled = false;
            return;
        }
        
        img.enabled = true;
        Sprite baseSprite = baseImage.sprite;
        img.preserveAspect = true;
        img.SetNativeSize();

        RectTransform baseImageRect = baseImage.rectTransform;
        float resizeFactor = Mathf.Min(baseImageRect.rect.width / baseSprite.rect.width, baseImageRect.rect.height / baseSprite.rect.height);
        // Scale is used rather than size, so the native pixel size set above stays on the rect.
        img.rectTransform.localScale = Vector3.one * resizeFactor;
        
        img.rectTransform.pivot = new Vector2(defaultSprite.pivot.x / defaultSprite.rect.size.x, defaultSprite.pivot.y / defaultSprite.rect.size.y);
        // Both pivots come from their sprites, so placing the pivots together lines the piece up
        // with the base as drawn.
        img.rectTransform.position = baseImage.rectTransform.position;

        UITools.AnchorsToCorners(img.rectTransform, baseImageRect);
    }
    
    /// <summary>
    /// All children of the slot image are destroyed first, which removes earlier glows. A glow is
    /// added only if the item is unlocked and this item and skin pair is not equipped.
    /// </summary>
    private void CheckEquipAlert(PlayerStats.PlayerEquipment equipment, Image previewImage)
    {
        previewImage.transform.DestroyChildren();
        if (glowOnUnequipped && !equipment.item.GetProgress().locked && !PlayerStats.instance.IsEquipped(equipment.item, equipment.skin))
        {
            // The glow is a copy of the slot image, parented to it.
            Image unequippedHighlight = Instantiate(previewImage, previewImage.transform);
            // The copy inherits the parent's resize scale, so its scale is reset; the anchors then
            // span the whole parent.
            unequippedHighlight.transform.localScale = Vector3.one;
            unequippedHighlight.rectTransform.pivot = new Vector2(0.5f, 0.5f);
            unequippedHighlight.rectTransform.anchorMax = Vector2.one;
            unequippedHighlight.rectTransform.anchorMin = Vector2.zero;
            unequippedHighlight.material = unequippedMaterial;
            // Starts fully transparent with a warm tint. The sequence fades alpha up to 0.3 and
            // back to 0, 0.8 each way, and SetLoops(-1) repeats it without end.
            unequippedHighlight.color = new Color(1f, 0.85f, 0.5f, 0f);
            
            DOTween.Sequence()
                .Append(unequippedHighlight.DOFade(0.3f, 0.8f))
                .Append(unequippedHighlight.DOFade(0f, 0.8f))
                .SetLoops(-1);
        }
    }
}
