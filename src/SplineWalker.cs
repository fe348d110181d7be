/*
 * Moves this object along a spline each frame, advancing progress from 0 to 1 over duration
 * seconds. At the end it stops, wraps or reverses depending on mode.
 */
using UnityEngine;

public class SplineWalker : MonoBehaviour
{
    public BezierSpline spline;
    public float duration;
    public bool lookForward;
    public SplineWalkerMode mode;

    private float progress;
    private bool goingForward = true;

    private void Update()
    {
        if (goingForward)
        {
            progress += Time.deltaTime / duration;
            if (progress > 1f)
            {
                if (mode == SplineWalkerMode.Once)
                {
                    progress = 1f;
                }
                else if (mode == SplineWalkerMode.Loop)
                {
                    progress -= 1f;
                }
                else
                {
                    // Any other mode reflects the overshoot: progress 1.05 becomes 0.95, and the
                    // walker heads back toward the start.
                    progress = 2f - progress;
                    goingForward = false;
                }
            }
        }
        else
        {
            progress -= Time.deltaTime / duration;
            if (progress < 0f)
            {
                // Reflects off the start in the same way, so -0.02 becomes 0.02, and forward
                // motion resumes.
                progress = -progress;
                goingForward = true;
            }
        }
        Vector3 point = spline.GetPoint(progress);
        transform.localPosition = point;
        if (lookForward)
        {
            transform.LookAt(point + spline.GetDirection(progress));
        }
    }
}
