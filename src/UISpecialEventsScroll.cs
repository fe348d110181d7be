using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Scroll of special event tiles in unlock level order. A centring request made before the tiles
/// exist is kept and carried out once they are built.
/// </summary>
public class UISpecialEventsScroll : MonoBehaviour
{
    public ScrollRect scroll;
    public ScrollRectSnap scrollSnap;
    public UISpecialEventButton eventButtonPrefab;

    private bool _initialized;
    private SpecialEventData _eventToCenter;

    void Start()
    {
        scroll.content.DestroyChildren();

        List<SpecialEventData> events = InventoryData.instance.GetSpecialEventsOrderedByUnlockLevel();
        for (int i = 0; i < events.Count; i++)
        {
            UISpecialEventButton eventButton = Instantiate(eventButtonPrefab);
            eventButton.data = events[i];
            eventButton.transform.SetParent(scroll.content, false);
        }

        _initialized = true;

        if (_eventToCenter != null)
        {
            CenterEvent(_eventToCenter);
        }
    }

    public void CenterEvent(SpecialEventData specialEvent)
    {
        if (!_initialized)
        {
            _eventToCenter = specialEvent;
            return;
        }
        _eventToCenter = null;

        for (int i = 0; i < scroll.content.childCount; i++)
        {
            UISpecialEventButton eventButton = scroll.content.GetChild(i).GetComponent<UISpecialEventButton>();
            if (eventButton.data == specialEvent)
            {
                if (scrollSnap != null)
                {
                    scrollSnap.ScrollToChild(i, true);
                }
                else
                {
                    // Without a snap the tile's share of the scroll is used: the third of five
                    // tiles sits at 0.5.
                    scroll.horizontalNormalizedPosition = scroll.content.childCount > 1 ? (float)i / (scroll.content.childCount - 1) : 0.0f;
                }
                break;
            }
        }
    }
}
