/*
 * Scrolls a ScrollRect's content at a constant speed and makes it loop without end. Each frame
 * Update turns speed into a normalized step and applies it. When the normalized position passes 0
 * or 1, it moves a child from one end of the content to the other. The child's size plus the
 * layout spacing, converted back to normalized units, is then taken off the position so the
 * visible items stay put. Only one axis runs per frame, and vertical wins when both are enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectInfinite : MonoBehaviour
{
    public ScrollRect scroll;
    public HorizontalOrVerticalLayoutGroup layout;
    /// <summary>
    /// Speed is in content units per second. A positive value raises the normalized position, which
    /// runs toward the top vertically or the right horizontally. A negative value runs the other
    /// way and wraps at the opposite bound.
    /// </summary>
    public float speed = 100f;


    void Update()
    {
        // With no children there is nothing to wrap, and GetChild would have no index to return,
        // so the frame is skipped.
        if (scroll.content.childCount > 0)
        {
            // This is how far the content can travel inside the viewport. When it is zero or
            // negative the content fits, so nothing scrolls, which also keeps the divisions below
            // from using a zero divisor.
            Vector2 scrollableSize = scroll.content.rect.size - scroll.viewport.rect.size;

            if (scroll.vertical && scrollableSize.y > 0f)
            {
                // Normalized units per second: with speed 100 and a scrollable height of 400, the
                // step is 0.25 per second, about 0.0042 per frame at 60 fps.
                float scrollVelocity = speed / scrollableSize.y;
                scroll.normalizedPosition = new Vector2(scroll.normalizedPosition.x, scroll.normalizedPosition.y + scrollVelocity * Time.deltaTime);

                // The gap between children belongs to the distance a wrapped child occupies, so it
                // is added to the child's size. It is zero when no layout group is assigned.
                float spacing = 0f;
                if (layout != null)
                {
                    spacing = layout.spacing;
                }

                // Past the top end (normalized y 1 is the top): the last child becomes first and
                // the position moves down by that child's size plus spacing, so the items appear
                // not to jump.
                if (scroll.normalizedPosition.y > 1f)
                {
                    RectTransform lastChild = scroll.content.GetChild(scroll.content.childCount - 1).GetComponent<RectTransform>();
                    float sizeY = lastChild.rect.size.y;
                    // move last child first
                    lastChild.SetAsFirstSibling();
                    // With a child 80 tall, spacing 20 and a scrollable height of 400, the
                    // position drops by (80 + 20) / 400 = 0.25.
                    float scrollValue = (sizeY + spacing) / scrollableSize.y;
                    // reset scroll
                    scroll.normalizedPosition = new Vector2(scroll.normalizedPosition.x, scroll.normalizedPosition.y - scrollValue);
                }
                else if (scroll.normalizedPosition.y < 0f)
                {
                    RectTransform firstChild = scroll.content.GetChild(0).GetComponent<RectTransform>();
                    float sizeY = firstChild.rect.size.y;
                    // move first child last
                    firstChild.SetAsLastSibling();
                    float scrollValue = (sizeY + spacing) / scrollableSize.y;
                    // reset scroll
                    scroll.normalizedPosition = new Vector2(scroll.normalizedPosition.x, scroll.normalizedPosition.y + scrollValue);
                }
            }
            else if (scroll.horizontal && scrollableSize.x > 0f)
            {
                // The same conversion along x: with speed 100 and a scrollable width of 200, the
                // step is 0.5 per second.
                float scrollVelocity = speed / scrollableSize.x;
                scroll.normalizedPosition = new Vector2(scroll.normalizedPosition.x + scrollVelocity * Time.deltaTime, scroll.normalizedPosition.y);

                float spacing = 0f;
                if (layout != null)
                {
                    spacing = layout.spacing;
                }

                // The same wrap along x, whose normalized 0 shows the first child (y's 1 does).
                if (scroll.normalizedPosition.x < 0f)
                {
                    RectTransform lastChild = scroll.content.GetChild(scroll.content.childCount - 1).GetComponent<RectTransform>();
                    float sizeX = lastChild.rect.size.x;
                    // move last child first
                    lastChild.SetAsFirstSibling();
                    // The wrapped width, including spacing, in normalized units. With a 150-wide
                    // child, spacing 10 and a scrollable width of 800, this is 0.2.
                    float scrollValue = (sizeX + spacing) / scrollableSize.x;
                    // reset scroll
                    scroll.normalizedPosition = new Vector2(scroll.normalizedPosition.x + scrollValue, scroll.normalizedPosition.y);
                }
                else if (scroll.normalizedPosition.x > 1f)
                {
                    RectTransform firstChild = scroll.content.GetChild(0).GetComponent<RectTransform>();
                    float sizeX = firstChild.rect.size.x;
                    // move first child last
                    firstChild.SetAsLastSibling();
                    float scrollValue = (sizeX + spacing) / scrollableSize.x;
                    // reset scroll
                    scroll.normalizedPosition = new Vector2(scroll.normalizedPosition.x - scrollValue, scroll.normalizedPosition.y);
                }
            }
        }
    }
}
