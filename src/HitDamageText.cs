/*
 * Floating damage label that starts at four times normal size and shrinks back within 0.48 s. It
 * rises 0.6 units over 1.2 s, fades out during the second half, then destroys its own object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HitDamageText : MonoBehaviour
{
    public Text text;

    void Start()
    {
        float duration = 1.2f;
        
        text.transform.localScale = new Vector3(4f, 4f, 4f);
        
        text.transform.DOScale(Vector3.one, duration * 0.4f);
        text.transform.DOMove(transform.position + new Vector3(0f, 0.6f, 0f), duration);

        DOTween.Sequence().AppendInterval(duration * 0.5f).Append(text.DOFade(0f, duration * 0.5f)).OnComplete(DestroyCallback);
    }

    void DestroyCallback()
    {
        Destroy(gameObject);
    }
}
