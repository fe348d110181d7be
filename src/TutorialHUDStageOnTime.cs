using UnityEngine;

/// <summary>
/// Time-limit tutorial prompt that also shows the mission remaining time and draws behind its
/// sibling UI.
/// </summary>
public class TutorialHUDStageOnTime : TutorialHUDSimplePrompt
{
	protected override void Start()
	{
		base.Start();

		//Enable mission remaining time
		CanvasHUD.GetHUD().missionRemainingTime.gameObject.SetActive(true);
		transform.SetAsFirstSibling();
	}

	public override void OnTapToContinueButtonClicked()
	{
		// This is sent on every tap, including taps that the base method ignores before the hint
		// appears.
		DeltaDNAManager.SendFTUETutorialLevelTimeout(GameManager.instance.stage.campaign.order);

		base.OnTapToContinueButtonClicked();
	}
}
