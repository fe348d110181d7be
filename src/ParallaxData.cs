/*
 * Scene look asset holding a display name, parallax and goal transforms, a terrain texture, and
 * terrain and water colors.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Parallax", menuName = "Data/Parallax", order = 1)]
public class ParallaxData : ScriptableObject
{
    public string displayName;
    public Transform parallax;
    public Transform baseGoal;
    public Texture terrainTexture;
    public Color terrainColor = Color.blue;
    public Color waterColor;
}
