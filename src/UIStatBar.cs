using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stat of an item as a bar measured against the highest value any item of the same type
/// reaches. It can show the gain of the next upgrade, and animate from the value it shows to the
/// item's current one after an upgrade.
/// </summary>
public class UIStatBar : MonoBehaviour
{
    public Image icon;
    public Text textName;
    public Text textValue;
    public Text textNextUpgrade;
    public Image fill;
    public Image fillNextUpgrade;
    public Button helpButton;

    public StatData.Type statType;
    public bool showNextUpgradeValue;
    /// <summary>
    /// Shown after the item has levelled up: the bar starts at the previous level's value, so the
    /// upgrade animation shows the gain.
    /// </summary>
    public bool isLevelUpAnimation;
    public bool enableHelp = true;

    private PlayerItemData _item;
    private int _shownValue;
    private int _maxValue = 1;

    public PlayerItemData item
    {
        get { return _item; }
        set
        {
            _item = value;
            UpdateInfo();
        }
    }

    void OnEnable()
    {
        UpdateInfo();
    }

    /// <summary>
    /// How much the item's current value is above the value on show.
    /// </summary>
    public int GetDeltaUpgrade()
    {
        if (_item == null)
        {
            return 0;
        }
        return GetValueAtLevel(_item.GetProgress().level) - _shownValue;
    }

    public void RunUpgradeAnimation(float duration)
    {
        StopAllCoroutines();
        StartCoroutine(UpgradeAnimation(_shownValue, GetValueAtLevel(_item.GetProgress().level), duration));
    }

    /// <summary>
    /// Ends a running animation at once, on the item's current value.
    /// </summary>
    public void StopUpgradeAnimation()
    {
        StopAllCoroutines();
        if (_item != null)
        {
            ShowValue(GetValueAtLevel(_item.GetProgress().level));
        }
    }

    private IEnumerator UpgradeAnimation(int fromValue, int toValue, float duration)
    {
        float elapsed = 0.0f;
        while (elapsed < duration)
        {
            yield return null;
            elapsed += Time.deltaTime;
            ShowValue(Mathf.RoundToInt(Mathf.Lerp(fromValue, toValue, elapsed / duration)));
        }
        ShowValue(toValue);
    }

    private int GetValueAtLevel(int level)
    {
        return _item.GetStats(level).GetStatByType(statType).value;
    }

    private void UpdateInfo()
    {
        helpButton.gameObject.SetActive(enableHelp);

        if (_item == null)
        {
            return;
        }

        StatData stat = InventoryData.instance.GetStatByType(statType);
        icon.sprite = stat.icon;
        textName.text = stat.GetLocalizedName();

        PlayerItemData.PlayerItemStatValue maxStat = PlayerStats.instance.GetMaxStatValueByTypeAndItem(statType, _item.GetItemType());
        _maxValue = Mathf.Max(1, maxStat != null ? maxStat.value : GetValueAtLevel(_item.maxLevel));

        int level = _item.GetProgress().level;
        int shownLevel = isLevelUpAnimation ? Mathf.Max(_item.minLevel, level - 1) : level;
        ShowValue(GetValueAtLevel(shownLevel));

        // The next upgrade's gain shows only when asked for and when there is a level left.
        bool showNext = showNextUpgradeValue && level < _item.maxLevel;
        int nextValue = showNext ? GetValueAtLevel(level + 1) : _shownValue;
        int delta = nextValue - _shownValue;
        textNextUpgrade.gameObject.SetActive(showNext && delta > 0);
        textNextUpgrade.text = "+" + delta;
        fillNextUpgrade.fillAmount = Mathf.Clamp01((float)nextValue / _maxValue);
    }

    private void ShowValue(int value)
    {
        _shownValue = value;
        textValue.text = InventoryData.instance.GetStatByType(statType).GetFormattedValue(value, false);
        fill.fillAmount = Mathf.Clamp01((float)value / _maxValue);
    }
}
