using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mesh effect that shades a text from colorTop down to colorBottom; the featured buttons turn it
/// on or off. Nothing is drawn here, so it only keeps its colours.
/// </summary>
public class UIGradient : BaseMeshEffect
{
    public Color colorTop = Color.white;
    public Color colorBottom = Color.black;
}
