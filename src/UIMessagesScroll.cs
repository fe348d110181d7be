/*
 * Rotating message carousel. The AddMessage and AddFeaturedMessage methods instantiate prefabs
 * into the scroll content. Update moves to the next child every messageDuration seconds and slides
 * the normalized position toward it in about scrollTransitionDuration. After the last child, the
 * last child is moved to the front so the feed keeps cycling. With one child or none, the view is
 * held centred.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIMessagesScroll : MonoBehaviour
{
    public ScrollRect scroll;
    public UIMessage messagePrefab;
    public UIMessageImage messageImagePrefab;
    public UIMessageImage messageImageFeaturedPrefab;
    public float messageDuration = 5.0f;
    [Range(0,1)]
    public float normalizedViewportFocusPoint = 0.5f;
    
    /// <summary>
    /// Turns a child's local position into a normalized scroll position that puts the child at
    /// normalizedViewportFocusPoint of the viewport. contentMin shifts the pivot-relative position
    /// to the content's edge, and the result is divided by the scrollable range and clamped to
    /// 0..1. Example: content 1000 wide, viewport 400, pivot 0, child at 500, focus 0.5 gives (500
    /// - 200) / 600 = 0.5. An index past the last child returns zero.
    /// </summary>
    private Vector2 GetScrollOffsetForChildIndex(int index)
    {
        if(scroll.content.transform.childCount <= index)
            return Vector2.zero;
        
        var child = scroll.content.transform.GetChild(index);
        var diff = scroll.content.rect.size - scroll.viewport.rect.size;
        var contentMin = new Vector2(scroll.content.rect.size.x*scroll.content.pivot.x, scroll.content.rect.size.y*scroll.content.pivot.y);
        if (scroll.horizontal)
        {
            return Vector2.right * Mathf.Clamp01((contentMin.x + child.localPosition.x - scroll.viewport.rect.size.x * normalizedViewportFocusPoint)/diff.x);
        }
        else
        {
            return Vector2.up * Mathf.Clamp01((contentMin.y + child.localPosition.y - scroll.viewport.rect.size.y * normalizedViewportFocusPoint) / diff.y);
        }
    }
    
    private float _elapsed;
    private int _currentChildIndex;
    private float scrollTransitionDuration = 0.5f;
    private float _scrollSpeed = 100.0f;
    
    public void Update()
    {
        // With one child or none there is nothing to rotate, so the view is pinned to the centre.
        if(scroll.content.childCount <= 1)
        {
            scroll.normalizedPosition = Vector2.one * 0.5f;
            return;
        }

        _elapsed += Time.deltaTime;
        if (_elapsed >= messageDuration)
        {
            _currentChildIndex += 1;
            
            // Loop back to beginning
            if (_currentChildIndex >= scroll.content.childCount)
            {
                scroll.normalizedPosition = GetScrollOffsetForChildIndex(0);
                scroll.content.GetChild(scroll.content.childCount - 1).SetAsFirstSibling();
                _currentChildIndex = 1;
            }
             
            // Speed is chosen so the distance to the new target is covered in
            // scrollTransitionDuration; e.g. a distance of 0.5 over 0.5 s gives 1 per second.
            _scrollSpeed = (scroll.normalizedPosition-GetScrollOffsetForChildIndex(_currentChildIndex)).magnitude / scrollTransitionDuration;
             
            _elapsed = 0;
        }
        // Runs every frame, so the view keeps easing toward the current target between switches.
        scroll.normalizedPosition = Vector2.MoveTowards(scroll.normalizedPosition, GetScrollOffsetForChildIndex(_currentChildIndex), _scrollSpeed*Time.deltaTime);
    }
    
    /// <summary>
    /// Plain text entry; a given preview transform is reparented into the entry's preview
    /// container.
    /// </summary>
    public void AddMessage(MenuManager.Type menuRedirection, string text, Transform preview)
    {
        UIMessage message = Instantiate(this.messagePrefab);
        message.menuRedirection = menuRedirection;
        message.textMessage.text = text;

        if (preview != null)
        {
            preview.SetParent(message.previewContainer, false);
        }

        message.transform.SetParent(this.scroll.content, false);
    }

    /// <summary>
    /// A material replaces the image's own only when one is passed.
    /// </summary>
    public void AddMessage(MenuManager.Type menuRedirection, string text, Sprite preview, Material spriteMaterial = null)
    {
        UIMessageImage message = Instantiate(this.messageImagePrefab);
        message.menuRedirection = menuRedirection;
        message.textMessage.text = text;
        message.image.sprite = preview;

        if (spriteMaterial != null)
        {
            message.image.material = spriteMaterial;
        }

        message.transform.SetParent(this.scroll.content, false);
    }

    /// <summary>
    /// Same as the sprite AddMessage, but built from the featured prefab.
    /// </summary>
    public void AddFeaturedMessage(MenuManager.Type menuRedirection, string text, Sprite preview, Material spriteMaterial = null)
    {
        UIMessageImage message = Instantiate(this.messageImageFeaturedPrefab);
        message.menuRedirection = menuRedirection;
        message.textMessage.text = text;
        message.image.sprite = preview;

        if (spriteMaterial != null)
        {
            message.image.material = spriteMaterial;
        }

        message.transform.SetParent(this.scroll.content, false);
    }

    /// <summary>
    /// Destroys every entry under the scroll content.
    /// </summary>
    public void ClearMessages()
    {
        this.scroll.content.DestroyChildren();
    }
}
