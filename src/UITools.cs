/*
 * Static helpers for UI RectTransforms: turning pixel offsets into anchors, moving a pivot without
 * moving the rect, placing an element over a world point, and measuring a rect in top-left-origin
 * screen pixels. The methods share no state. WorldToScreenSpace reads Camera.main, and
 * RectTransformToScreenSpace reads Screen.height.
 */
using UnityEngine;

public class UITools : MonoBehaviour {

    //---------------------------------------------------
    //  ANCHORS
    //---------------------------------------------------
    public static void AnchorsToCorners(RectTransform t, RectTransform pt)
    {
        if (t == null || pt == null)
            return;
        // Each offset becomes a fraction of the parent size and is added to its anchor. With
        // parent width 200, anchorMin.x 0 and offsetMin.x 50, anchorMin.x becomes 0.25; the
        // offsets are then zeroed so the rect stays where it was.
        Vector2 newAnchorsMin = new Vector2(t.anchorMin.x + t.offsetMin.x / pt.rect.width,
                                            t.anchorMin.y + t.offsetMin.y / pt.rect.height);
        Vector2 newAnchorsMax = new Vector2(t.anchorMax.x + t.offsetMax.x / pt.rect.width,
                                            t.anchorMax.y + t.offsetMax.y / pt.rect.height);

        t.anchorMin = newAnchorsMin;
        t.anchorMax = newAnchorsMax;
        t.offsetMin = t.offsetMax = new Vector2(0, 0);
    }

    public static void SetPivotKeepingPosition(RectTransform rectTransform, Vector2 newPivot)
    {
        Vector2 size = rectTransform.rect.size;
        Vector2 deltaPivot = rectTransform.pivot - newPivot;
        // Moving localPosition by the pivot change times the size keeps the rect still. For size
        // 100x50 and a pivot going from (0.5,0.5) to (0,0), localPosition drops by (50,25).
        Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y);
        rectTransform.pivot = newPivot;
        rectTransform.localPosition -= deltaPosition;
    }

    //---------------------------------------------------
    //  SPACE TRANSITIONS
    //---------------------------------------------------
    public static void WorldToScreenSpace(RectTransform transform, Vector3 worldPosition)
    {
        RectTransform canvasRect = (RectTransform)transform.root;
        Vector2 viewportPoint = Camera.main.WorldToViewportPoint(worldPosition);
        Vector2 newPosition = new Vector2((viewportPoint.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f),
                                          (viewportPoint.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f));
        transform.anchoredPosition = newPosition;
    }

    public static Rect RectTransformToScreenSpace(RectTransform transform, bool useScale=true)
    {
        Vector2 size = useScale ? Vector2.Scale(transform.rect.size, transform.lossyScale) : transform.rect.size;

        // Y is flipped with Screen.height so the origin is top-left, then the pivot's share of the
        // size is subtracted. Position (100,400), screen height 600, size 50x20 and a centered
        // pivot give (75,190).
        Rect rect = new Rect(transform.position.x, Screen.height - transform.position.y, size.x, size.y);
        rect.x -= (transform.pivot.x * size.x);
        rect.y -= ((1.0f - transform.pivot.y) * size.y);
        return rect;
    }

}
