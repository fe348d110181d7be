/*
 * Drives the victory screen. On enable it shows only the flash; OnFlashFinished then opens the
 * campaign or special-event panel for the current stage. When pending rewards close, it waits one
 * second, chooses which menu to open and loads the Menu scene.
 */
using System.Collections;
using UnityEngine;

public class VictoryHUD : MonoBehaviour
{
	public Transform victoryBackground;
	public Transform victoryFlash;
	public Transform victoryCampaignHUD;
	public Transform victorySpecialEventHUD;

	private void OnEnable()
	{
		EventManager.instance.onPendingRewardsClosed.AddListener(OnPendingRewardsClosed);

		// Each enable restarts from the flash with both result panels hidden.
		victoryBackground.gameObject.SetActive(false);
		victoryFlash.gameObject.SetActive(true);

		victoryCampaignHUD.gameObject.SetActive(false);
		victorySpecialEventHUD.gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		EventManager.instance.onPendingRewardsClosed.RemoveListener(OnPendingRewardsClosed);
	}

	private void OnPendingRewardsClosed()
	{
		StartCoroutine(GoToMenu());
	}

	public void OnFlashFinished()
	{
		StageData stage = GameManager.instance.stage;

		// A stage that is neither campaign nor special event opens no panel.
		if (stage.IsCampaign())
		{
			victoryCampaignHUD.gameObject.SetActive(true);
		}
		else if (stage.IsSpecialEvent())
		{
			victorySpecialEventHUD.gameObject.SetActive(true);
		}
	}

	private IEnumerator GoToMenu()
	{
		yield return new WaitForSeconds(1f);
		
		StageData stage = GameManager.instance.stage;
		
		if(stage.IsCampaign())
		{
			RegionData region = InventoryData.instance.GetRegionByOrder(stage.campaign.region);
			StageData nextStage = region.GetStageByOrder(stage.campaign.order + 1);

			// Both branches open the campaign menu; only when a later stage exists in this region
			// is that region preselected.
			if (nextStage != null)
			{
				MenuManager.welcomeMenu = MenuManager.Type.Campaign;
				UICampaign.welcomeRegion = region;
			}
			else
			{
				MenuManager.welcomeMenu = MenuManager.Type.Campaign;
			}
		}
		else if(stage.IsSpecialEvent())
		{
			MenuManager.welcomeMenu = MenuManager.Type.Events;
		}

		Loading.LoadNextScene("Menu");
	}
}
