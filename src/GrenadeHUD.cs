/*
 * Two-state marker for one grenade. Fire hides the foreground by setting its alpha to 0, and
 * Reload restores alpha 1. The flag makes a repeated call in the same state do nothing.
 */
using UnityEngine;

public class GrenadeHUD : MonoBehaviour
{
    public SpriteRenderer background;
    public SpriteRenderer foreground;

    private bool _isFired;

    void Start()
    {
        _isFired = false;
    }

    public void Reload()
    {
        if (_isFired)
        {
            Color c = foreground.color;
            c.a = 1f;
            foreground.color = c;
            _isFired = false;
        }
    }

    public void Fire()
    {
        if (!_isFired)
        {
            Color c = foreground.color;
            c.a = 0f;
            foreground.color = c;
            _isFired = true;
        }
    }

    public bool IsFired()
    {
        return _isFired;
    }
}
