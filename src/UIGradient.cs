using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mesh effect that shades a text from top to bottom; the featured buttons turn it on or off.
/// Nothing is drawn here.
/// </summary>
public class UIGradient : BaseMeshEffect
{
}
