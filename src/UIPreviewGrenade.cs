/*
 * Shows the card sprite of the grenade item being previewed. It starts from the equipped grenade
 * on each enable and then follows item-scroll selections. Equip and unlock events refresh only the
 * item already shown. An unlocked item that is not equipped gets a looping glow copy, as in
 * UIPreview. Here the tween sequence is kept, so it can be killed before a refresh and on disable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIPreviewGrenade : MonoBehaviour
{
    public Image icon;
    public bool glowOnUnequipped;
    public Material unequippedMaterial;

    private PlayerItemData _item;
    /// <summary>
    /// The looping glow tween, killed before a new glow is built and in OnDisable.
    /// </summary>
    private Sequence _highlightSequence;

    private void OnEnable()
    {
        EventManager.instance.onItemScrollSelected.AddListener(OnItemScrollSelected);
        EventManager.instance.onItemEquipped.AddListener(OnItemEquipped);
        EventManager.instance.onPlayerItemUnlockedEvent.AddListener(OnPlayerItemUnlocked);
        // Each enable starts from the equipped grenade, dropping the last scrolled item.
        _item = PlayerStats.instance.equippedGrenade.item;
        UpdateInfo();
    }

    private void OnDisable()
    {
        EventManager.instance.onItemScrollSelected.RemoveListener(OnItemScrollSelected);
        EventManager.instance.onItemEquipped.RemoveListener(OnItemEquipped);
        EventManager.instance.onPlayerItemUnlockedEvent.RemoveListener(OnPlayerItemUnlocked);
        if (_highlightSequence != null)
        {
            _highlightSequence.Kill();
        }
    }

    /// <summary>
    /// Accepts any scrolled item without checking its type.
    /// </summary>
    private void OnItemScrollSelected(PlayerItemData item)
    {
        _item = item;
        UpdateInfo();
    }
    
    private void OnItemEquipped(PlayerItemData item)
    {
        if (_item == item)
        {
            UpdateInfo();
        }
    }
    
    private void OnPlayerItemUnlocked(PlayerItemData item)
    {
        if (_item == item)
        {
            UpdateInfo();
        }
    }
    
    private void UpdateInfo()
    {
        // A null item leaves the icon as it was.
        if (_item != null)
        {
            icon.sprite = _item.cardSprite;
            icon.material = _item.cardMaterial;
            // Sets the icon to the card sprite's native size, so its size follows the sprite
            // rather than the layout.
            icon.SetNativeSize();
            CheckEquipAlert();
        }
    }
    
    private void CheckEquipAlert()
    {
        // The old highlight and its glow are cleared before a new one may be added, so glows
        // never stack.
        if (_highlightSequence != null)
        {
            _highlightSequence.Kill();
        }
        icon.transform.DestroyChildren();
        // The equip check passes a null skin, so only the item itself is compared.
        if (glowOnUnequipped && !_item.GetProgress().locked && !PlayerStats.instance.IsEquipped(_item, null))
        {
            Image unequippedHighlight = Instantiate(icon, icon.transform);
            unequippedHighlight.transform.localScale = Vector3.one;
            unequippedHighlight.rectTransform.pivot = new Vector2(0.5f, 0.5f);
            unequippedHighlight.rectTransform.anchorMax = Vector2.one;
            unequippedHighlight.rectTransform.anchorMin = Vector2.zero;
            unequippedHighlight.material = unequippedMaterial;
            unequippedHighlight.color = new Color(1f, 0.85f, 0.5f, 0f);
            
            _highlightSequence = DOTween.Sequence()
                .Append(unequippedHighlight.DOFade(0.3f, 0.8f))
                .Append(unequippedHighlight.DOFade(0f, 0.8f))
                .SetLoops(-1);
        }
    }
}
