/*
 * Fills an item's title block from its progress. Setting item or showNextUpgrades, or enabling the
 * object, redraws everything through UpdateInfo, so the block follows whichever value changed
 * last.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Item title block: name in its rarity colour, item type, card and level stars; with
/// showNextUpgrades it also shows the level the next upgrade reaches.
/// </summary>
public class UIItemHeader : MonoBehaviour
{
    public Text textName;
    public Text textType;
    public Image imageCard;
    public UIItemLevel level;
    public Transform nextLevelRoot;
    public Text textNextLevel;

    private PlayerItemData _item;
    private bool _showNextUpgrades;

    public PlayerItemData item
    {
        get { return _item; }
        set
        {
            _item = value;
            UpdateInfo();
        }
    }

    public bool showNextUpgrades
    {
        get { return _showNextUpgrades; }
        set
        {
            _showNextUpgrades = value;
            UpdateInfo();
        }
    }

    void OnEnable()
    {
        UpdateInfo();
    }

    private void UpdateInfo()
    {
        // The next-level row shows only when the flag is on and an item is set. With a null item
        // the texts keep whatever they last showed.
        nextLevelRoot.gameObject.SetActive(_showNextUpgrades && _item != null);

        if (_item != null)
        {
            PlayerStats.PlayerItemProgress progress = _item.GetProgress();

            textName.text = _item.GetLocalizedNameTaggedWithRarityColor();
            textType.text = PlayerItemData.GetItemTypeLocalizedName(_item.GetItemType());
            imageCard.sprite = _item.cardSprite;
            imageCard.material = _item.cardMaterial;
            level.item = _item;
            // This is the current level plus one, so level 3 shows "4". It is written even while
            // the row is hidden.
            textNextLevel.text = (progress.level + 1).ToString();
        }
    }
}
