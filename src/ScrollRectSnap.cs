/*
 * Snaps a ScrollRect so one of its active children rests at a chosen focus point of the viewport.
 * Drag events and Update decide when to snap. With inertia, OnEndDrag arms a flag and Update snaps
 * once the velocity along the scroll axis drops below inertiaStopThreshold. Without inertia,
 * OnEndDrag snaps at once, stepping to a neighbor on a quick swipe. Every snap goes through
 * ScrollToChild, which stops the scroll's movement and any running snap, then starts Relax to ease
 * to the target and raise onScrollRectSnapRelaxed. Indices count siblings from the first, and only
 * the first GetNumActiveChildren() siblings are considered.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Serializable so the event can be wired in the Inspector; it passes the snapped index and
    /// that child's Transform.
    /// </summary>
    [System.Serializable]
    public class OnScrollRectSnapRelaxed : UnityEvent<int, Transform> { }

    public ScrollRect scroll;
    /// <summary>
    /// Fraction of the viewport size, from its left or bottom edge, where a snapped child's pivot
    /// should sit; 0.5 centers it.
    /// </summary>
    [Range(0f, 1f)]
    public float normalizedViewportFocusPoint = .5f;
    /// <summary>
    /// Measured in the units of ScrollRect.velocity along the scroll axis; an inertial glide slower
    /// than this ends with a snap.
    /// </summary>
    public float inertiaStopThreshold = 50f;
    public float relaxDuration = .3f;
    public OnScrollRectSnapRelaxed onScrollRectSnapRelaxed = new OnScrollRectSnapRelaxed();

    /// <summary>
    /// Set only when a drag ends with inertia on; Update watches the velocity only while it is
    /// true. After a snap, StopMovement zeroes the velocity, so the velocity &gt; 0 test keeps it
    /// from firing again.
    /// </summary>
    private bool _warnEndInertia = false;
    /// <summary>
    /// -1 matches no index, so the first snap after each enable always raises the event.
    /// </summary>
    private int _lastRelaxedIndex = -1;
    /// <summary>
    /// Index at drag start. A swipe steps to a neighbor only if the drag has not already changed
    /// the current index, so one swipe never moves two children.
    /// </summary>
    private int _onBeginDragIndex = 0;


    void OnEnable()
    {
        _warnEndInertia = false;
        _lastRelaxedIndex = -1;
    }

    void Update()
    {
        if (scroll.inertia && _warnEndInertia)
        {
            if (scroll.horizontal)
            {
                float velocity = Mathf.Abs(scroll.velocity.x);
                // Exactly zero is excluded because the content is then at rest, or already stopped
                // by a snap.
                if (velocity < inertiaStopThreshold && velocity > 0)
                {
                    OnEndInertia();
                }
            }
            else
            {
                float velocity = Mathf.Abs(scroll.velocity.y);
                if (velocity < inertiaStopThreshold && velocity > 0)
                {
                    OnEndInertia();
                }
            }
        }
    }

    /// <summary>
    /// Snaps only when the content is at rest on both axes, such as a tap with no drag. A moving
    /// scroll is left to the drag and inertia path.
    /// </summary>
    public void OnPointerUp(BaseEventData eventData)
    {
        if (scroll.velocity.x == 0f)
        {
            if (scroll.velocity.y == 0f)
            {
                _warnEndInertia = false;
                ScrollToChild(GetCurrentIndex(), true);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Cancels any Relax in progress so the user can grab the content mid-snap, and disarms the
        // inertia watch until this drag ends.
        StopAllCoroutines();
        _warnEndInertia = false;
        _onBeginDragIndex = GetCurrentIndex();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (scroll.inertia)
        {
            _warnEndInertia = true;
        }
        else
        {
            int currentIndex = GetCurrentIndex();
            if (scroll.horizontal)
            {
                // The threshold is 1% of the viewport width, compared with the pointer delta of
                // the last drag event. With an 800-wide viewport it is 8, so a final delta of -12
                // moves to the next child and +12 to the previous.
                float size = scroll.viewport.rect.size.x * 0.01f;
                if (eventData.delta.x < -size && currentIndex == _onBeginDragIndex)
                {
                    ScrollToNextChild();
                }
                else if (eventData.delta.x > size && currentIndex == _onBeginDragIndex)
                {
                    ScrollToPreviousChild();
                }
                else
                {
                    // A slow release, or a drag that already crossed into another index, snaps to
                    // the nearest child.
                    ScrollToChild(GetCurrentIndex(), true);
                }
            }
            else
            {
                // Same rule along y: a negative delta.y beyond 1% of the viewport height goes to
                // the next index.
                float size = scroll.viewport.rect.size.y * 0.01f;
                if (eventData.delta.y < -size && currentIndex == _onBeginDragIndex)
                {
                    ScrollToNextChild();
                }
                else if (eventData.delta.y > size && currentIndex == _onBeginDragIndex)
                {
                    ScrollToPreviousChild();
                }
                else
                {
                    ScrollToChild(GetCurrentIndex(), true);
                }
            }
        }
    }

    private void OnEndInertia()
    {
        ScrollToChild(GetCurrentIndex(), true);
    }

    /// <summary>
    /// Counts children whose own active flag is set. It is called often, including in loop
    /// conditions, and each call walks every child.
    /// </summary>
    public int GetNumActiveChildren()
    {
        int numActive = 0;
        for (int i = 0; i < scroll.content.childCount; i++)
        {
            if (scroll.content.GetChild(i).gameObject.activeSelf)
            {
                numActive++;
            }
        }
        return numActive;
    }

    /// <summary>
    /// Rounds the weighted estimate and clamps it to the active range. With no active children the
    /// range is empty, and Relax rejects any resulting out-of-range index.
    /// </summary>
    public int GetCurrentIndex()
    {
        float index = GetCurrentNormalizedIndex();
        return Mathf.Clamp(Mathf.RoundToInt(index), 0, GetNumActiveChildren() - 1);
    }

    /// <summary>
    /// Estimates a fractional index by weighting every child whose target lies within snapThreshold
    /// of the current position. With 5 evenly spaced children, the threshold is 0.25 and the
    /// targets are 0, 0.25, 0.5, 0.75 and 1. At position 0.6, child 2 adds 0.6*2 = 1.2 and child 3
    /// adds 0.4*3 = 1.2, giving 2.4, which GetCurrentIndex rounds to 2.
    /// </summary>
    public float GetCurrentNormalizedIndex()
    {
        // With zero or one active child there is nothing to choose, and returning early keeps
        // snapThreshold from dividing by zero.
        if (GetNumActiveChildren() <= 1)
        {
            return 0f;
        }

        Vector2 scrollableSize = scroll.content.rect.size - scroll.viewport.rect.size;
        // Content size times pivot turns a child's localPosition, which is relative to the content
        // pivot, into a distance from the content's left or bottom edge.
        Vector2 offset = new Vector2(scroll.content.rect.size.x * scroll.content.pivot.x, scroll.content.rect.size.y * scroll.content.pivot.y);
        float snapThreshold = 1f / (GetNumActiveChildren() - 1);
        float index = 0;

        for (int i = 0; i < GetNumActiveChildren(); i++)
        {
            var child = scroll.content.GetChild(i);
            if (scroll.horizontal)
            {
                // Clamped because children near the ends cannot be brought to the focus point past
                // the scroll bounds, so their target is 0 or 1.
                float normalizedTargetValue = Mathf.Clamp01((offset.x + child.localPosition.x - scroll.viewport.rect.size.x * normalizedViewportFocusPoint) / scrollableSize.x);
                float distance = Mathf.Abs(normalizedTargetValue - scroll.horizontalNormalizedPosition);
                if (distance < snapThreshold)
                {
                    index += (snapThreshold - distance) / snapThreshold * i;
                }
            }
            else
            {
                float normalizedTargetValue = Mathf.Clamp01((offset.y + child.localPosition.y - scroll.viewport.rect.size.y * normalizedViewportFocusPoint) / scrollableSize.y);
                float distance = Mathf.Abs(normalizedTargetValue - scroll.verticalNormalizedPosition);
                if (distance < snapThreshold)
                {
                    index += (snapThreshold - distance) / snapThreshold * i;
                }
            }
        }

        return index;
    }

    /// <summary>
    /// Clamped, so at the last child this re-snaps to the same child instead of going past it.
    /// </summary>
    public void ScrollToNextChild(bool animate = true)
    {
        int next = Mathf.Clamp(GetCurrentIndex() + 1, 0, GetNumActiveChildren() - 1);
        ScrollToChild(next, animate);
    }

    public void ScrollToPreviousChild(bool animate = true)
    {
        int next = Mathf.Clamp(GetCurrentIndex() - 1, 0, GetNumActiveChildren() - 1);
        ScrollToChild(next, animate);
    }

    public void ScrollToChild(int index, bool animate = true)
    {
        // StopMovement zeroes the velocity so inertia does not fight the animation, and
        // StopAllCoroutines ends any earlier Relax before the new one starts.
        scroll.StopMovement();
        StopAllCoroutines();
        StartCoroutine(Relax(index, animate));
    }

    /// <summary>
    /// Matches only among the active index range; a Transform that is not found there starts no
    /// snap.
    /// </summary>
    public void ScrollToChild(Transform child, bool animate = true)
    {
        for (int i = 0; i < GetNumActiveChildren(); i++)
        {
            if (child == scroll.content.GetChild(i).transform)
            {
                scroll.StopMovement();
                StopAllCoroutines();
                StartCoroutine(Relax(i, animate));
                break;
            }
        }
    }

    /// <summary>
    /// Eases the scroll from its current normalized position to the child's target over
    /// relaxDuration, or jumps there when animate is false. An out-of-range index just waits one
    /// frame and ends without raising the event.
    /// </summary>
    private IEnumerator Relax(int childIndex, bool animate)
    {
        if (childIndex < 0 || childIndex > GetNumActiveChildren() - 1)
        {
            yield return null;
        }
        else
        {
            Transform child = scroll.content.GetChild(childIndex);
            Vector2 scrollableSize = scroll.content.rect.size - scroll.viewport.rect.size;
            Vector2 offset = new Vector2(scroll.content.rect.size.x * scroll.content.pivot.x, scroll.content.rect.size.y * scroll.content.pivot.y);
            float elapsed = 0f;

            if (scroll.horizontal)
            {
                float normalizedTargetValue = Mathf.Clamp01((offset.x + child.localPosition.x - scroll.viewport.rect.size.x * normalizedViewportFocusPoint) / scrollableSize.x);
                if (animate)
                {
                    float origPos = scroll.horizontalNormalizedPosition;
                    // A position outside 0..1 is an overscroll past an end. When the target is the
                    // child at that same end (index 0 on the left, the last on the right), the
                    // tween is skipped.
                    if (origPos < 0f && childIndex == 0 || origPos > 1f && childIndex == GetNumActiveChildren() - 1)
                    {
                        // Overbounce ugliness, do not interpolate
                    }
                    else
                    {
                        // Yields before each step, so motion starts on the next frame. InverseLerp
                        // clamps to 1, so the frame that passes relaxDuration lands exactly on the
                        // target.
                        while (elapsed <= relaxDuration)
                        {
                            yield return null;
                            elapsed += Time.deltaTime;
                            scroll.horizontalNormalizedPosition = Mathf.Lerp(origPos, normalizedTargetValue, Easing.Cubic.Out(Mathf.InverseLerp(0f, relaxDuration, elapsed)));
                        }
                    }
                }
                else
                {
                    // Without a yield on this path, the coroutine finishes, and the event fires,
                    // inside the StartCoroutine call itself.
                    scroll.horizontalNormalizedPosition = normalizedTargetValue;
                }
            }
            else
            {
                float normalizedTargetValue = Mathf.Clamp01((offset.y + child.localPosition.y - scroll.viewport.rect.size.y * normalizedViewportFocusPoint) / scrollableSize.y);
                if (animate)
                {
                    float origPos = scroll.verticalNormalizedPosition;
                    // Mirrored from the horizontal case because index 0 sits at the top (y above
                    // 1) and the last child at the bottom (y below 0).
                    if (origPos < 0f && childIndex == GetNumActiveChildren() - 1 || origPos > 1f && childIndex == 0)
                    {
                        // Overbounce ugliness, do not interpolate
                    }
                    else
                    {
                        while (elapsed <= relaxDuration)
                        {
                            yield return null;
                            elapsed += Time.deltaTime;
                            scroll.verticalNormalizedPosition = Mathf.Lerp(origPos, normalizedTargetValue, Easing.Cubic.Out(Mathf.InverseLerp(0f, relaxDuration, elapsed)));
                        }
                    }
                }
                else
                {
                    scroll.verticalNormalizedPosition = normalizedTargetValue;
                }
            }

            // The event is raised only when the snapped index differs from the last one, so
            // re-snapping the same child stays silent until OnEnable resets the record.
            if (_lastRelaxedIndex != childIndex)
            {
                onScrollRectSnapRelaxed.Invoke(childIndex, child);
                _lastRelaxedIndex = childIndex;
            }
        }
    }
}
