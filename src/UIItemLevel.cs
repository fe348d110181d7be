using UnityEngine;

/// <summary>
/// One star per item level from minLevel to maxLevel; the stars up to the reached level are lit,
/// none while the item is locked.
/// </summary>
public class UIItemLevel : MonoBehaviour
{
    public UIItemStar starPrefab;
    public Transform starsContainer;

    private PlayerItemData _item;

    public PlayerItemData item
    {
        get { return _item; }
        set
        {
            _item = value;
            UpdateStars();
        }
    }

    void OnEnable()
    {
        UpdateStars();
    }

    private void UpdateStars()
    {
        if (_item != null)
        {
            PlayerStats.PlayerItemProgress progress = _item.GetProgress();
            int numLevels = _item.maxLevel - _item.minLevel + 1;

            // Stars are reused, and only made when the item has more levels than stars exist.
            while (starsContainer.childCount < numLevels)
            {
                UIItemStar newStar = Instantiate(starPrefab);
                newStar.transform.SetParent(starsContainer, false);
            }

            for (int i = 0; i < starsContainer.childCount; i++)
            {
                UIItemStar star = starsContainer.GetChild(i).GetComponent<UIItemStar>();
                star.gameObject.SetActive(i < numLevels);
                star.Switch(!progress.locked && _item.minLevel + i <= progress.level);
            }
        }
    }
}
