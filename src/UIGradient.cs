using UnityEngine;

/// <summary>
/// Vertical colour gradient over a text, from colorTop to colorBottom; the featured buttons turn it
/// on or off. Nothing is drawn here, so it only keeps its colours.
/// </summary>
public class UIGradient : MonoBehaviour
{
    public Color colorTop = Color.white;
    public Color colorBottom = Color.black;
}
