/*
 * Raises an event when clicked. RunCooldown makes the button non-interactable and fills
 * cooldownImage from 0 to 1 over cooldownDuration seconds, then re-enables the button and shows
 * the glow.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class SpecialActionButtonHUD : MonoBehaviour
{

	public Image icon;
	public Button button;

	public Image cooldownImage;
	public Image glowImage;

	public float cooldownDuration = 3.0f;

	//---
	public bool isCooldown => !button.interactable;

	//---
	public void OnClick()
	{
		EventManager.instance.onSpecialActionButtonClick.Invoke();
	}

	public void RunCooldown()
	{
		button.interactable = false;
		StartCoroutine(CooldownCorroutine());
	}

	private IEnumerator CooldownCorroutine()
	{
		float elapsed = 0;
		while (elapsed < cooldownDuration)
		{
			// With the default 3 seconds, the fill is 0.5 after 1.5 seconds.
			cooldownImage.fillAmount = (elapsed/cooldownDuration);
			yield return null;
			elapsed += Time.deltaTime;
		}

		cooldownImage.fillAmount = 1;
		button.interactable = true;

		glowImage.gameObject.SetActive(true);
		yield return null;
	}

}
