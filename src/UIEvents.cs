/*
 * Special-events menu. It shows a welcome event once when the menu is enabled, opens the info
 * panel for any selected event, and starts the Game scene when a stage play is bought. The static
 * welcomeEvent must be set before the menu is enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIEvents : UIMenu
{
	public static SpecialEventData welcomeEvent = null;

	public UISpecialEventsScroll scroll;
	public UISpecialEventInfoPanel specialEventInfo;

	void OnEnable()
	{
		if (welcomeEvent != null)
		{
			// The scroll is centered and the panel data is set right away. The info form itself is
			// pushed half a second later by the coroutine.
			scroll.CenterEvent(welcomeEvent);
			specialEventInfo.specialEventData = welcomeEvent;
			StartCoroutine(ShowSpecialEventInfoAfterDelay(0.5f));
			// Clearing the static field means the welcome event is shown only once and is not
			// repeated on later enables.
			welcomeEvent = null;
		}

		EventManager.instance.onStagePlayBought.AddListener(OnStagePlayBought);
		EventManager.instance.onSpecialEventSelected.AddListener(OnSpecialEventSelected);
	}

	void OnDisable()
	{
		EventManager.instance.onStagePlayBought.RemoveListener(OnStagePlayBought);
		EventManager.instance.onSpecialEventSelected.RemoveListener(OnSpecialEventSelected);
	}

	private void OnSpecialEventSelected(SpecialEventData data)
	{
		specialEventInfo.specialEventData = data;
		specialEventInfo.PushForm();
	}

	private void OnStagePlayBought(StageData stage)
	{
		GameManager.loadingStage = stage;
		Loading.LoadNextScene("Game");
	}

	private IEnumerator ShowSpecialEventInfoAfterDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		specialEventInfo.PushForm();
		yield return null;
	}
}
