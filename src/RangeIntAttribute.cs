using UnityEngine;

/// <summary>
/// Marks a RangeInt field to be drawn as a min-max range in the inspector.
/// </summary>
public class RangeIntAttribute : PropertyAttribute
{
}
