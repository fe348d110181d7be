/*
 * One icon in an item row: the background stays in place, and the foreground represents the item.
 * When animate is set, Fire moves the foreground to a shared tagged container and tweens it away
 * in a random spin and jump while it fades, then hides it. Reload stops those tweens and puts the
 * foreground back in its slot at full alpha. The fired flag turns repeated Fire or Reload calls
 * into no-ops.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ItemHUD : MonoBehaviour
{
    public Image background;
    public Image foreground;

    private Sequence _lastSequence;
    private bool _isFired;

    [Header("Animation (pixels)")]
    public bool animate = true;
    public float height = 100f;
    public float deviation = 25f;
    public float duration = 0.7f;

    void Start()
    {
        _lastSequence = null;
        _isFired = false;
    }

    public void Reload()
    {
        if (_isFired)
        {
            foreground.gameObject.SetActive(true);
            
            if (animate)
            {
                // Stops any running rotate, jump or fade so they cannot move or hide the
                // foreground after it has been restored.
                foreground.transform.DOKill();
                foreground.DOKill();

                _lastSequence.Kill();

                foreground.transform.SetParent(background.transform.parent, true);
                foreground.transform.SetSiblingIndex(background.transform.GetSiblingIndex());
                foreground.transform.position = background.transform.position;
                foreground.transform.rotation = Quaternion.identity;
                
                Color c = foreground.color;
                c.a = 1f;
                foreground.color = c;
            }
            
            _isFired = false;
        }
    }
    
    public void FireSilently()
    {
        // Leaves the fired flag unchanged; when Fire calls this method, Fire sets the flag itself.
        foreground.gameObject.SetActive(false);
    }

    public void Fire()
    {
        if (!_isFired)
        {
            if (animate)
            {
                foreground.transform.SetParent(GameObject.FindGameObjectWithTag("FiredItemHUDContainer").transform, true);
                foreground.transform.SetAsLastSibling();
                foreground.transform.DORotate(new Vector3(0f, 0f, Random.Range(-180f, 180f)), duration);
                // Lands height pixels below the icon, shifted sideways by up to deviation in
                // either direction, after one arc that rises height pixels.
                foreground.transform.DOJump(transform.position + new Vector3(Random.Range(-deviation, deviation), -height, 0f), height, 1, duration);

                _lastSequence = DOTween.Sequence().AppendInterval(duration * 0.5f).Append(foreground.DOFade(0f, duration * 0.5f)).OnComplete(OnTweenComplete);
            }
            else
            {
                FireSilently();
            }

            _isFired = true;
        }
    }

    public bool IsFired()
    {
        return _isFired;
    }

    public void OnTweenComplete()
    {
        foreground.gameObject.SetActive(false);
    }
}
