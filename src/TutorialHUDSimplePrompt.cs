/*
 * Prompt that appears 2.5 real seconds after Start and freezes time. It accepts a tap only after
 * another 2 seconds, once the tap hint shows.
 */
using System.Collections;

using UnityEngine;

public class TutorialHUDSimplePrompt : TutorialHUD
{
	public Transform rootTransform;
	public Transform tapToContinueText;

	protected virtual void Start()
	{
		rootTransform.gameObject.SetActive(false);

		StartCoroutine(WaitCoroutine());
	}

	private IEnumerator WaitCoroutine()
	{
		yield return new WaitForSecondsRealtime(2.5f);

		// The waits use real time because timeScale is zero from here on, and a valid tap sets it
		// back to 1 before raising the finish event.
		Time.timeScale = 0;
		rootTransform.gameObject.SetActive(true);

		tapToContinueText.gameObject.SetActive(false);
		yield return new WaitForSecondsRealtime(2);
		tapToContinueText.gameObject.SetActive(true);
	}

	public virtual void OnTapToContinueButtonClicked()
	{
		if (tapToContinueText.gameObject.activeSelf)
		{
			Time.timeScale = 1;
			EventManager.instance.onTutorialFinish.Invoke();
		}
	}
}
