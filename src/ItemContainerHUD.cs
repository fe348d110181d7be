/*
 * Base class for HUD rows of identical icons. Subclasses supply the count, the sprite and whether
 * each slot is available, and this class builds and animates the row. ReloadItems destroys all
 * children and lays out new ItemHUD instances along x inside this RectTransform. Update polls
 * availability each frame, firing icons that became unavailable and reloading ones that became
 * available again. An enable that comes before Start does not rebuild.
 */
using UnityEngine;
using DG.Tweening;

public abstract class ItemContainerHUD : MonoBehaviour
{
    public ItemHUD itemPrefab;
    public float padding;
    public bool expandItems;

    private ItemHUD[] _items;
    private bool _initialized;

    protected abstract int GetNumItems();
    protected abstract Sprite GetItemSprite();
    protected abstract bool IsItemAvailable(int index);

    protected virtual void Start()
    {
        ReloadItems();
        _initialized = true;
    }

    protected virtual void OnEnable()
    {
        if (_initialized)
        {
            ReloadItems();
        }
    }

    protected virtual void ReloadItems()
    {
        // Every child is removed, so nothing else should be parented under this transform.
        transform.DestroyChildren();

        int numItems = GetNumItems();
        Sprite itemSprite = GetItemSprite();
        _items = new ItemHUD[numItems];

        RectTransform rect = GetComponent<RectTransform>();

        Vector3[] corners = new Vector3[4];

        rect.GetLocalCorners(corners);

        Vector2 size = new Vector2(corners[2].x - corners[0].x, corners[1].y - corners[0].y);
        Vector2 itemSize;
        float scale;
        float itemWidth;
        float itemFinalWidth;

        if (expandItems)
        {
            // Stretches the icons to fill the width. For example, a width of 200 with 4 items and
            // padding 10 gives (200-30)/4 = 42.5 per icon and a step of 52.5.
            itemSize = new Vector2((size.x - (padding * (numItems - 1))) / numItems, size.y);
            scale = 1f;
            itemWidth = itemSize.x * scale;
            itemFinalWidth = itemWidth + padding;
        }
        else
        {
            itemSize = itemSprite.rect.size;
            // Uses the sprite's own size, scaled down only when it is taller than the container.
            // If the row would overflow, the step shrinks so that icons overlap: a width of 300
            // with 3 icons 100 wide and padding 20 gives a step of min(120, 100) = 100.
            scale = Mathf.Min(1f, size.y / itemSize.y);
            itemWidth = itemSize.x * scale;
            float expandWidth = (size.x - itemWidth) / (numItems - 1);
            itemFinalWidth = Mathf.Min(itemWidth + padding, expandWidth);
        }
        
        for (int i = 0; i < numItems; i++)
        {
            ItemHUD item = Instantiate(itemPrefab);
            item.transform.SetParent(transform);
            _items[i] = item;

            item.transform.localScale = Vector3.one * scale;
            // The centre of item i lies half an icon width plus i steps along x from the local
            // origin.
            item.transform.localPosition = new Vector3(itemWidth * 0.5f + itemFinalWidth * i, 0f, 0f);

            item.background.sprite = itemSprite;
            item.foreground.sprite = itemSprite;
            item.background.rectTransform.sizeDelta = itemSize;
            item.foreground.rectTransform.sizeDelta = itemSize;

            if (!IsItemAvailable(i))
            {
                // Slots that are empty when the row is built are hidden without the fly-off
                // animation.
                item.FireSilently();
            }
        }
    }

    void Update()
    {
        for (int i = 0; i < _items.Length; i++)
        {
            ItemHUD item = _items[i];
            bool isItemAvailable = IsItemAvailable(i);
            if (item.IsFired())
            {
                if (isItemAvailable)
                {
                    item.Reload();
                }
            }
            else
            {
                // NOT fired
                if (!isItemAvailable)
                {
                    item.Fire();
                }
            }
        }
    }
    
    void OnDrawGizmos()
    {
        RectTransform rect = GetComponent<RectTransform>();

        Vector3[] corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        
        Vector3 gizmoPosition = (corners[0] + corners[2]) * 0.5f;
        Vector3 gizmoSize = corners[2] - corners[0];
        
        Color gizmoColor = Color.green;
        gizmoColor.a = 0.25f;
        Gizmos.color = gizmoColor;

        Gizmos.DrawCube(gizmoPosition, gizmoSize);
    }
}
