using System.Collections.Generic;
using UnityEngine;

public static class TransformExtension
{
    /// <summary>
    /// Destroys every child object. The children are detached at once, so the count is right
    /// straight after; like any Destroy, the objects go at the end of the frame.
    /// </summary>
    public static void DestroyChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform child = transform.GetChild(i);
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Every object under this one, at any depth, whose layer is the given one.
    /// </summary>
    public static List<Transform> GetChildrenByLayerIndex(this Transform transform, int layerIndex)
    {
        List<Transform> result = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.layer == layerIndex)
            {
                result.Add(child);
            }
            result.AddRange(child.GetChildrenByLayerIndex(layerIndex));
        }
        return result;
    }
}
