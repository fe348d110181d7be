/*
 * Wraps one cubic Bézier segment whose control points are stored in local space; each query
 * converts its result to world space through the object's transform.
 */
using UnityEngine;

public class BezierCurve : MonoBehaviour
{
    /// <summary>
    /// Must hold at least four entries; only the first four are read.
    /// </summary>
    public Vector3[] points;

    public Vector3 GetPoint(float t)
    {
        return transform.TransformPoint(Bezier.GetPoint(points[0], points[1], points[2], points[3], t));
    }

    public Vector3 GetVelocity(float t)
    {
        // Subtracting the transform position turns the transformed derivative into a direction
        // that picks up rotation and scale but not translation.
        return transform.TransformPoint(Bezier.GetFirstDerivative(points[0], points[1], points[2], points[3], t)) - transform.position;
    }

    public Vector3 GetDirection(float t)
    {
        return GetVelocity(t).normalized;
    }

    public void Reset()
    {
        points = new Vector3[]
        {
            new Vector3(1f, 0f, 0f),
            new Vector3(2f, 0f, 0f),
            new Vector3(3f, 0f, 0f),
            new Vector3(4f, 0f, 0f)
        };
    }

    public void SetPoints(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        this.points = new Vector3[]
        {
            p0, p1, p2, p3
        };
    }
}
