using UnityEngine;

/// <summary>
/// Angles in degrees. Rotate turns counterclockwise, as Euler z does; Angle360 and AngleSigned
/// measure clockwise, so callers negate them to get an Euler z rotation.
/// </summary>
public static class Vector2Extension
{
    /// <summary>
    /// Example: Vector2.right rotated by 90 gives Vector2.up.
    /// </summary>
    public static Vector2 Rotate(this Vector2 v, float degrees)
    {
        float radians = degrees * Mathf.Deg2Rad;
        float sin = Mathf.Sin(radians);
        float cos = Mathf.Cos(radians);
        return new Vector2(cos * v.x - sin * v.y, sin * v.x + cos * v.y);
    }

    /// <summary>
    /// Clockwise angle from one vector to the other, from -180 to 180. Example: from Vector2.right
    /// to Vector2.up gives -90.
    /// </summary>
    public static float AngleSigned(this Vector2 from, Vector2 to)
    {
        float cross = from.x * to.y - from.y * to.x;
        float dot = from.x * to.x + from.y * to.y;
        return -Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Clockwise angle from one vector to the other, from 0 up to 360. Example: from Vector2.right
    /// to Vector2.up gives 270.
    /// </summary>
    public static float Angle360(this Vector2 from, Vector2 to)
    {
        float angle = AngleSigned(from, to);
        return (angle < 0f) ? angle + 360f : angle;
    }
}
