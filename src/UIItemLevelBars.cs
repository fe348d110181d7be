using UnityEngine;

/// <summary>
/// One bar per upgrade above the item's minimum level: reached upgrades are lit and the next one
/// blinks when the item holds enough blueprints for it.
/// </summary>
public class UIItemLevelBars : MonoBehaviour
{
    public UILevelBar barPrefab;
    public Transform barsContainer;

    private PlayerItemData _item;

    public PlayerItemData item
    {
        get { return _item; }
        set
        {
            _item = value;
            UpdateBars();
        }
    }

    void OnEnable()
    {
        UpdateBars();
    }

    private void UpdateBars()
    {
        if (_item != null)
        {
            PlayerStats.PlayerItemProgress progress = _item.GetProgress();
            int numBars = _item.maxLevel - _item.minLevel;
            bool canUpgrade = !progress.locked && progress.level < _item.maxLevel && progress.CanUpgrade();

            while (barsContainer.childCount < numBars)
            {
                UILevelBar newBar = Instantiate(barPrefab);
                newBar.transform.SetParent(barsContainer, false);
            }

            for (int i = 0; i < barsContainer.childCount; i++)
            {
                // Bar i stands for the upgrade to level minLevel + i + 1.
                int level = _item.minLevel + i + 1;
                UILevelBar bar = barsContainer.GetChild(i).GetComponent<UILevelBar>();
                bar.gameObject.SetActive(i < numBars);
                bar.barEnabled = !progress.locked && level <= progress.level;
                bar.blink = canUpgrade && level == progress.level + 1;
            }
        }
    }
}
