using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The player's touch input, from a full-screen panel. Holding a finger down is touching; moving it
/// swipeDistance pixels from where it went down is one swipe in the main direction of the move.
/// A swipe waits to be used for swipeLifetime real seconds, and each one is used only once.
/// </summary>
public class ScreenTouchManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public enum Swipe
    {
        None,
        Up,
        Down,
        Left,
        Right
    }

    public static ScreenTouchManager instance = null;

    public bool isTouchEnabled = true;
    public float swipeDistance = 50f;
    public float swipeLifetime = 0.3f;

    private bool _touching;
    private bool _swiped;
    private Vector2 _downPosition;
    private Swipe _swipe = Swipe.None;
    private float _swipeAge;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void Update()
    {
        if (_swipe != Swipe.None)
        {
            _swipeAge += Time.unscaledDeltaTime;
            if (_swipeAge > swipeLifetime)
            {
                _swipe = Swipe.None;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _touching = true;
        _swiped = false;
        _downPosition = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _touching = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // One swipe per touch, and none while input is off.
        if (!_touching || _swiped || !isTouchEnabled)
        {
            return;
        }
        Vector2 move = eventData.position - _downPosition;
        if (move.magnitude < swipeDistance)
        {
            return;
        }
        if (Mathf.Abs(move.y) >= Mathf.Abs(move.x))
        {
            _swipe = move.y > 0f ? Swipe.Up : Swipe.Down;
        }
        else
        {
            _swipe = move.x > 0f ? Swipe.Right : Swipe.Left;
        }
        _swipeAge = 0f;
        _swiped = true;
    }

    public bool IsTouchingScreen()
    {
        return isTouchEnabled && _touching;
    }

    public bool UseSwipeUp()
    {
        return UseSwipe(Swipe.Up);
    }

    public bool UseSwipeDown()
    {
        return UseSwipe(Swipe.Down);
    }

    public bool UseSwipeLeft()
    {
        return UseSwipe(Swipe.Left);
    }

    public bool UseSwipeRight()
    {
        return UseSwipe(Swipe.Right);
    }

    private bool UseSwipe(Swipe swipe)
    {
        if (isTouchEnabled && _swipe == swipe)
        {
            _swipe = Swipe.None;
            return true;
        }
        return false;
    }
}
