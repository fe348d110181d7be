/*
 * Builds a horizontal list of expandable region panels ordered by region number, and keeps one of
 * them expanded and scrolled into view. Start creates the panels and picks a region to focus.
 * ExpandRegion and region-selection events record a new focus request, and FocusRegionCoroutine
 * applies it by expanding or collapsing panels, rebuilding the layout and moving the scroll
 * position. _regionToFocus and _expandRegionToFocus carry the pending request between these
 * methods, and _initialized holds the coroutine back until Start has created the panels.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// This script manages the scroll of regions
/// </summary>
public class UIRegionsScroll : MonoBehaviour {

    public ScrollRect scroll;
    public HorizontalLayoutGroup scrollHorizontalLayout;
    public UIRegionExpandable regionExpandablePrefab;
    public UIStageInfoPanel stagePanel;

    private bool _initialized;
    private RegionData _regionToFocus;
    private bool _expandRegionToFocus;

    private void Start()
    {
        RegionData lastUnlockedRegion = null;
        RegionData lastRegion = null;
        int regionOrder = 1;
        // Orders are taken from 1 upward until GetRegionByOrder returns null, so each panel's
        // child index equals its order minus one.
        while (true)
        {
            RegionData r = InventoryData.instance.GetRegionByOrder(regionOrder);
            if (r == null)
            {
                break;
            }
            UIRegionExpandable regionExpandable = Object.Instantiate(regionExpandablePrefab);
            regionExpandable.region = r;
            regionExpandable.transform.SetParent(scroll.content, false);
            if (PlayerStats.instance.pendingUnlockRegion == regionOrder)
            {
                lastUnlockedRegion = r;
            }
            if (!PlayerStats.instance.IsCampaignRegionLocked(regionOrder))
            {
                // When the loop ends, this holds the highest-ordered unlocked region.
                lastRegion = r;
            }
            ++regionOrder;
        }

        // When no next campaign stage is returned, an extra panel with a null region is appended
        // after all real regions.
        if (PlayerStats.instance.GetNextStageCampaignToComplete() == null)
        {
            UIRegionExpandable regionExpandable = Object.Instantiate(regionExpandablePrefab);
            regionExpandable.region = null;
            regionExpandable.transform.SetParent(scroll.content, false);
        }

        // A region pending unlock wins and is focused without being expanded. Otherwise a request
        // made through ExpandRegion before Start is kept, and only when there is none is the last
        // unlocked region focused and expanded.
        if (lastUnlockedRegion != null)
        {
            _regionToFocus = lastUnlockedRegion;
            _expandRegionToFocus = false;
        }
        else if (_regionToFocus == null && lastRegion != null)
        {
            _regionToFocus = lastRegion;
            _expandRegionToFocus = true;
        }

        _initialized = true;
        StartCoroutine("FocusRegionCoroutine");
    }

    void OnEnable()
    {
        EventManager.instance.onRegionSelected.AddListener(OnRegionSelected);
        EventManager.instance.onStageSelected.AddListener(OnStageSelected);
        // On the first enable OnEnable runs before Start, so _initialized prevents focusing an
        // empty list. Later enables apply any request recorded while the component was disabled.
        if (_initialized && _regionToFocus != null)
        {
            StartCoroutine("FocusRegionCoroutine");
        }
    }

    void OnDisable()
    {
        EventManager.instance.onRegionSelected.RemoveListener(OnRegionSelected);
        EventManager.instance.onStageSelected.RemoveListener(OnStageSelected);
    }

    IEnumerator FocusRegionCoroutine()
    {
        UIRegionExpandable targetRegionToFocus = null;
        if (_regionToFocus != null)
        {
            for (int i = 0; i < scroll.content.childCount; ++i)
            {
                var r = scroll.content.GetChild(i).GetComponent<UIRegionExpandable>();
                if (r.region == _regionToFocus)
                {
                    r.Expand(_expandRegionToFocus);
                    targetRegionToFocus = r;
                }
                else
                {
                    r.Expand(false);
                }
            }
        }
        // The request is cleared once it has been applied, so later enables do not repeat it.
        _regionToFocus = null;
        _expandRegionToFocus = false;

        // Waiting for the end of the frame and then forcing a rebuild makes the content and panel
        // sizes reflect the expansions just applied before any positions are read.
        yield return new WaitForEndOfFrame();

        LayoutRebuilder.ForceRebuildLayoutImmediate(scroll.content.GetComponent<RectTransform>());

        if (targetRegionToFocus != null)
        {
            // The position is recomputed over five frames, so it follows any size changes that
            // happen during them.
            for (int i = 0; i < 5; ++i)
            {
                var rectTransform = targetRegionToFocus.GetComponent<RectTransform>();
                float viewportWidth = scroll.viewport.rect.width;
                float scrollNavigationWidth = scroll.content.rect.width - viewportWidth;
                // startX is the target's left edge less half the spacing, in content coordinates,
                // and it is divided by the scrollable width. Content 3000 and viewport 1000 give
                // 2000; a panel at x 1250, 500 wide with pivot 0.5 and spacing 20 gives 990, a
                // normalized position of 0.495.
                float startX = rectTransform.localPosition.x - (rectTransform.rect.width * rectTransform.pivot.x) - (scrollHorizontalLayout.spacing * 0.5f);
                scroll.horizontalNormalizedPosition = Mathf.Clamp01(startX / scrollNavigationWidth);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Get the UIRegionExpandable component by region order
    /// </summary>
    /// <param name="regionOrder">Region to select.</param>
    /// <returns>UIRegionExpandable component or null if regionIndex > numRegions</returns>
    public UIRegionExpandable GetRegionExpandable(int regionOrder)
    {
        // Because the null-region panel can follow the real ones, an order one past the last
        // region can return that panel instead of null.
        if (scroll.content.childCount >= regionOrder)
        {
            return scroll.content.GetChild(regionOrder - 1).GetComponent<UIRegionExpandable>();
        }

        return null;
    }

    public void ExpandRegion(RegionData region, bool toggle = false)
    {
        _regionToFocus = region;
        // In toggle mode the matching panel's current state is inverted. If no panel matches, the
        // expand flag keeps its previous value.
        if (toggle)
        {
            for (int i = 0; i < scroll.content.childCount; ++i)
            {
                var r = scroll.content.GetChild(i).GetComponent<UIRegionExpandable>();
                if (r.region == region)
                {
                    _expandRegionToFocus = !r.IsExpanded();
                    break;
                }
            }
        }
        else
        {
            _expandRegionToFocus = true;
        }

        // Before Start the request is only stored, and Start keeps it unless a region is pending
        // unlock.
        if (_initialized)
        {
            // Started by name everywhere, so this stops a running focus coroutine first.
            StopCoroutine("FocusRegionCoroutine");
            StartCoroutine("FocusRegionCoroutine");
        }
    }

    void OnRegionSelected(RegionData region)
    {
        ExpandRegion(region, true);
    }

    void OnStageSelected(StageData stage)
    {
        stagePanel.stage = stage;
        stagePanel.PushForm();
    }
}
