using UnityEngine;

/// <summary>
/// Marks a RangeFloat field to be drawn as a min-max range in the inspector.
/// </summary>
public class RangeFloatAttribute : PropertyAttribute
{
}
