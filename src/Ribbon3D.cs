using UnityEngine;

/// <summary>
/// The bandana ribbon drawn over the menu preview, shown or hidden and dyed like the bandana.
/// </summary>
public class Ribbon3D : MonoBehaviour
{
	public MeshRenderer ribbonRenderer;

	public void EnableRibbon(bool enable)
	{
		ribbonRenderer.enabled = enable;
	}

	public void SetColor(Color color)
	{
		ribbonRenderer.material.color = color;
	}
}
