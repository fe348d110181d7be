using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// Pause screen; hides the home button on the very first campaign stage until its first mission is
/// completed.
/// </summary>
public class PauseHUD : MonoBehaviour
{
	public Button homeButton;


	[Header("Development")]
	public Button hideUIButton;

	void Start()
	{
		StageData stage = GameManager.instance.stage;

		// Region 1, order 1 is the first campaign stage; once mission1 is completed the home
		// button stays visible.
		if (stage.IsCampaign() && stage.campaign.region == 1 && stage.campaign.order == 1 && !stage.GetCampaignProgress().mission1Completed) //First campaign stage
		{
			homeButton.gameObject.SetActive(false);
		}

		//Initialize SHOW/HIDE UI buttons
		hideUIButton.gameObject.SetActive(PlayerPrefsHelper.IsDevelopmentBuild());
	}

	//---

	/// <summary>
	/// Hide UI Button event. Adds a CanvasGroup with alpha 0 to the HUD if it has none
	/// </summary>
	public void OnHideUIButtonClicked()
	{
		CanvasHUD canvasHUD = CanvasHUD.GetHUD();
		// Checking for an existing CanvasGroup makes repeated clicks a no-op; the HUD stays hidden
		// for the rest of the scene.
		if (canvasHUD.GetComponent<CanvasGroup>() == null)
		{
			var canvasGroup = canvasHUD.gameObject.AddComponent(typeof(CanvasGroup)) as CanvasGroup;
			canvasGroup.alpha = 0;
		}
	}
}
