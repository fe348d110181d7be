using UnityEngine;

/// <summary>
/// Cubic curve whose control points are in local space. points must hold at least four entries.
/// </summary>
public class BezierCurve : MonoBehaviour
{
    public Vector3[] points;

    public Vector3 GetPoint(float t)
    {
        return base.transform.TransformPoint(Bezier.GetPoint(this.points[0], this.points[1], this.points[2], this.points[3], t));
    }

    public Vector3 GetVelocity(float t)
    {
        // Subtracting the world position turns the transformed derivative into a direction,
        // keeping rotation and scale but not translation.
        return base.transform.TransformPoint(Bezier.GetFirstDerivative(this.points[0], this.points[1], this.points[2], this.points[3], t)) - base.transform.position;
    }

    public Vector3 GetDirection(float t)
    {
        return this.GetVelocity(t).normalized;
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor.
    /// </summary>
    public void Reset()
    {
        this.points = new Vector3[4]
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
