using UnityEngine;

/// <summary>
/// Fades a canvas group and scales a transform from their start to their end values over duration,
/// once or looping back and forth. Enabling the component starts it from the start values; a
/// single run disables the component when it ends.
/// </summary>
public class CanvasAnimation : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Transform target;

    public float alphaFrom = 0.0f;
    public float alphaTo = 1.0f;
    public Vector3 scaleFrom = Vector3.one;
    public Vector3 scaleTo = Vector3.one;

    public float delay = 0.0f;
    public float duration = 0.5f;
    /// <summary>
    /// Plays forth and back without end, as a blink.
    /// </summary>
    public bool pingPong = false;
    public bool unscaledTime = false;

    /// <summary>
    /// Whether the object stays active when the animation ends; false makes it a hide animation
    /// that deactivates the object at the end.
    /// </summary>
    public bool isActive = true;

    private float _elapsed;
    private bool _running;

    void OnEnable()
    {
        Restart();
    }

    void OnDisable()
    {
        _running = false;
    }

    /// <summary>
    /// Shows the object, if hidden, and runs the animation from the start.
    /// </summary>
    public void Play()
    {
        gameObject.SetActive(true);
        Starting();
    }

    /// <summary>
    /// Runs the animation again from its start values, enabling the component if it was off.
    /// </summary>
    public void Starting()
    {
        Restart();
        enabled = true;
    }

    private void Restart()
    {
        _elapsed = 0.0f;
        _running = true;
        Apply(0.0f);
    }

    void Update()
    {
        if (!_running)
        {
            return;
        }

        _elapsed += unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = _elapsed - delay;
        if (time < 0.0f)
        {
            return;
        }

        if (pingPong)
        {
            // Goes from start to end in one duration and back in the next: 0, 1, 0, 1...
            float cycle = duration > 0.0f ? time / duration : 0.0f;
            float t = cycle % 2.0f;
            Apply(t <= 1.0f ? t : 2.0f - t);
        }
        else if (duration <= 0.0f || time >= duration)
        {
            // A finished animation turns itself off, so showing its object again does not replay it
            // until it is played or enabled again.
            Apply(1.0f);
            _running = false;
            enabled = false;
            if (!isActive)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            Apply(time / duration);
        }
    }

    private void Apply(float t)
    {
        if (canvasGroup != null)
        {
            canvasGroup.alpha = Mathf.Lerp(alphaFrom, alphaTo, t);
        }
        if (target != null)
        {
            target.localScale = Vector3.Lerp(scaleFrom, scaleTo, t);
        }
    }
}
