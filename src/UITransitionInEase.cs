/*
 * Slides a UI element in from one canvas edge when it starts. Start moves the element just outside
 * the edge named by fromEdge, then tweens it back to its placed position using duration and ease.
 * The pivot is part of the offset, so the element ends up exactly past the edge.
 */
using UnityEngine;
using DG.Tweening;

public class UITransitionInEase : MonoBehaviour
{
    public enum Type
    {
        Top     = 1,
        Bottom  = 2,
        Left    = 3,
        Right   = 4,
    }

    public Type fromEdge;
    public float duration = 1.0f;
    public Ease ease = Ease.OutQuad;
    
    void Start()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        Canvas[] canvasArray = GetComponentsInParent<Canvas>();
        // The last canvas found up the parent chain supplies the pixelRect used for the Top and
        // Right offsets.
        Canvas canvas = canvasArray[canvasArray.Length - 1];
        Rect canvasPixelRect = canvas.pixelRect;

        Vector3 originPos = rectTransform.position;
        Vector3 targetPos = rectTransform.position;
        
        switch (fromEdge)
        {
            case Type.Top:
                {
                    // With canvas height 1080, element height 200 and pivot y 0.5 this gives 1180,
                    // so the element's bottom edge lies on the canvas top edge.
                    originPos.y = canvasPixelRect.height + (rectTransform.rect.height * rectTransform.pivot.y);
                }
                break;

            case Type.Bottom:
                {
                    originPos.y = -(rectTransform.rect.height * (1.0f-rectTransform.pivot.y));
                }
                break;
                
            case Type.Left:
                {
                    originPos.x = -(rectTransform.rect.width * (1.0f-rectTransform.pivot.x));
                }
                break;
                
            case Type.Right:
                {
                    originPos.x = (canvasPixelRect.width + (rectTransform.rect.width * rectTransform.pivot.x));
                }
                break;
        }

        rectTransform.position = originPos;
        rectTransform.DOMove(targetPos, duration).SetEase(ease);
    }
}
