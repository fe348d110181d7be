/*
 * Shows a star as lit or unlit; lighting it with animation also shows the halo and flashes a glow
 * image that fades from opaque to transparent over 1.5 seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIItemStar : MonoBehaviour
{
	public Image starOff;
	public Image starOn;
	public Image starGlow;
	public Transform halo;

	
	public void Switch(bool enable, bool animation = false)
	{
		starOn.enabled = enable;
		starGlow.enabled = false;
		halo.gameObject.SetActive(false);
		if (enable && animation)
		{
			Color colorStartGlow = starGlow.color;
			colorStartGlow.a = 1;
			starGlow.color = colorStartGlow;
			starGlow.enabled = true;
			starGlow.DOFade(0.0f, 1.5f);
			halo.gameObject.SetActive(true);
		}
	}
}
