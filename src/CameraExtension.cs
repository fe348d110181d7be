/*
 * Gives an orthographic camera's half-width in world units: half-height times aspect.
 */
using UnityEngine;

public static class CameraExtension
{
    public static float GetOrtographicSizeWidth(this Camera c)
    {
        return c.orthographicSize * c.aspect;
    }
}
