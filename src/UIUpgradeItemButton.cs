/*
 * Shows an item's upgrade button. Whether the next level's blueprints are ready decides the
 * sprites, glow, label and fill, and the blueprint count is shown against the next level's
 * requirement. The view refreshes whenever the item is assigned and whenever the object is
 * enabled. Clicking hands the item to the upgrade panel before pushing it.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradeItemButton : MonoBehaviour
{
    private PlayerItemData _item;
    public Sprite searchIconSprite;
    public Sprite upgradeIconSprite;
    public Sprite searchBackgroundSprite;
    public Sprite upgradeBackgroundSprite;
    public Image buttonBackground;
    public Image buttonIcon;
    public Image buttonIconMask;
    public Image barFill;
    public Image glow;
    public Text buttonText;
    public Text blueprintsText;
    public Slider slider;
    public UIItemUpgradePanel upgradePanel;

    public PlayerItemData item
    {
        get { return _item; }
        set
        {
            _item = value;
            UpdateButton();
        }
    }

    private void OnEnable()
    {
        UpdateButton();
    }

    private void UpdateButton()
    {
        if (_item != null)
        {
            PlayerStats.PlayerItemProgress progress = _item.GetProgress();
            // At or beyond max level the button hides itself; a hidden object gets no OnEnable, so
            // only assigning item again can show it.
            if (progress.level >= _item.maxLevel)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            int maxBlueprints = _item.GetStats(progress.level + 1).blueprints;
            bool canUpgrade = progress.CanUpgrade();
            buttonBackground.sprite = canUpgrade ? upgradeBackgroundSprite : searchBackgroundSprite;
            buttonIcon.sprite = canUpgrade ? upgradeIconSprite : searchIconSprite;
            buttonIconMask.gameObject.SetActive(canUpgrade);
            blueprintsText.text = string.Format("{0}/{1}", progress.blueprintsCollected, maxBlueprints);
            glow.gameObject.SetActive(canUpgrade);
            // When ready, a locked item reads ItemBuy and an unlocked one reads ItemUpgrade;
            // otherwise the label reads ItemFind.
            buttonText.text = LanguageManager.Instance.GetTextValue(canUpgrade ? ((!progress.locked) ? "ItemUpgrade" : "ItemBuy") : "ItemFind");
            if (maxBlueprints > 0)
            {
                // The ratio is clamped, so 7 of 5 fills fully; a zero requirement also shows full.
                slider.value = Mathf.Clamp01((float)progress.blueprintsCollected / (float)maxBlueprints);
            }
            else
            {
                slider.value = 1f;
            }
        }
    }

    public void OnClick()
    {
        if (_item != null)
        {
            upgradePanel.item = _item;
            upgradePanel.PushForm();
        }
    }
}
