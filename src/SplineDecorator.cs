/*
 * On Awake, clones the items frequency times in order, spaces the clones evenly along the spline,
 * optionally turns each to face along it, and parents them under this object.
 */
using UnityEngine;

public class SplineDecorator : MonoBehaviour
{
    public BezierSpline spline;

    public int frequency;

    public bool lookForward;

    public Transform[] items;

    private void Awake()
    {
        if (frequency <= 0 || items == null || items.Length == 0)
        {
            return;
        }
        float stepSize = frequency * items.Length;
        // Six clones on an open spline get a step of 1/5, which puts the last one at t = 1; a loop
        // uses 1/6 so no clone doubles up at the start; a single clone uses 1.
        if (spline.Loop || stepSize == 1f)
        {
            stepSize = 1f / stepSize;
        }
        else
        {
            stepSize = 1f / (stepSize - 1f);
        }
        int index = 0;
        for (int i = 0; i < frequency; i++)
        {
            for (int j = 0; j < items.Length; j++)
            {
                Transform item = Object.Instantiate(items[j]);
                Vector3 point = spline.GetPoint(index * stepSize);
                item.transform.localPosition = point;
                if (lookForward)
                {
                    item.transform.LookAt(point + spline.GetDirection(index * stepSize));
                }
                item.parent = transform;
                index++;
            }
        }
    }
}
