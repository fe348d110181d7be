using UnityEngine;

/// <summary>
/// Pool of scroll entries kept as children of the container: entries are made once and reused,
/// and only the first ones in use are active, so the active entries always come first.
/// </summary>
public class ScrollPool : MonoBehaviour
{
    public Transform scrollItemPrefab;
    public Transform container;

    /// <summary>
    /// Makes entries until the pool holds numItems; new entries start hidden.
    /// </summary>
    public void ResizeScrollItemsPool(int numItems)
    {
        while (container.childCount < numItems)
        {
            Transform scrollItem = Instantiate(scrollItemPrefab);
            scrollItem.gameObject.SetActive(false);
            scrollItem.SetParent(container, false);
        }
    }

    /// <summary>
    /// Entry at index, growing the pool when the index is past its end.
    /// </summary>
    public Transform GetScrollItem(int index)
    {
        ResizeScrollItemsPool(index + 1);
        return container.GetChild(index);
    }

    /// <summary>
    /// Shows the first numItems entries and hides the rest.
    /// </summary>
    public void EnableNumItems(int numItems)
    {
        ResizeScrollItemsPool(numItems);
        for (int i = 0; i < container.childCount; i++)
        {
            container.GetChild(i).gameObject.SetActive(i < numItems);
        }
    }
}
