/*
 * Developer panel whose button handlers change saved progress directly: currencies, experience,
 * campaign completion, item unlocks and limited offers. Most handlers save through PlayerStats and
 * then reload the Menu scene so the rest of the game picks up the new state. The currency fields
 * are filled when the panel opens and read back when a Set button is pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDeveloper : MonoBehaviour 
{
	public InputField inputFieldMoney;
	public InputField inputFieldGold;
	public InputField inputFieldScraps;
	public InputField inputFieldEnergy;
	public Transform console;

	void OnEnable()
	{
		// Each time the panel opens, the input fields are refilled with the current balances, so a
		// Set button pressed with an untouched field changes nothing.
		inputFieldMoney.text = CurrencyManager.instance.GetCurrency(CurrencyData.Type.Money).ToString();
		inputFieldGold.text = CurrencyManager.instance.GetCurrency(CurrencyData.Type.Gold).ToString();
		inputFieldScraps.text = CurrencyManager.instance.GetCurrency(CurrencyData.Type.Scrap).ToString();
		inputFieldEnergy.text = CurrencyManager.instance.GetCurrency(CurrencyData.Type.Energy).ToString();
		console.gameObject.SetActive(false);
	}
	
	public void OnClearDataButtonClicked()
	{
		PlayerStats.instance.ClearData();
		PlayerPrefs.DeleteAll();
		Loading.LoadNextScene("Menu");
	}

	public void OnLevelUpButtonClicked()
	{
		// Example: if the next level range needs 500 experience and the player has 320, a reward
		// of 180 is queued, which reaches the threshold exactly. When no range exists for the next
		// level, nothing happens.
		var nextRange = InventoryData.instance.GetRangeByLevel(PlayerStats.instance.level + 1);
		if (nextRange != null)
		{
			int expNeeded = Mathf.Max(0, nextRange.experience - PlayerStats.instance.currencyExperience);
			if (expNeeded > 0)
			{
				PlayerStats.instance.pendingRewards.Add(PlayerStats.PendingReward.CreateExperienceReward(expNeeded));
				Loading.LoadNextScene("Menu");
			}
		}
	}

	public void OnFillExpButtonClicked()
	{
		var nextRange = InventoryData.instance.GetRangeByLevel(PlayerStats.instance.level + 1);
		if (nextRange != null)
		{
			// Stops one point short of the threshold: with 500 needed and 320 held, 179 is queued.
			// If the player is already at 499 or more, the result is 0 and nothing is queued.
			int expNeeded = Mathf.Max(0, (nextRange.experience - 1) - PlayerStats.instance.currencyExperience);
			if (expNeeded > 0)
			{
				PlayerStats.instance.pendingRewards.Add(PlayerStats.PendingReward.CreateExperienceReward(expNeeded));
				Loading.LoadNextScene("Menu");
			}
		}
	}

	public void OnCompleteCurrentRegionButtonClicked()
	{
		StageData stage = PlayerStats.instance.GetNextStageCampaignToComplete();
		if (stage != null)
		{
			RegionData region = InventoryData.instance.GetRegionByOrder(stage.campaign.region);
			if (region != null)
			{
				// Stage orders start at 1, and the loop runs until GetStageByOrder returns null.
				// Every stage in the region gets its first mission marked as completed.
				for (int i = 1;;++i)
				{
					StageData regionStage = region.GetStageByOrder(i);
					if (regionStage == null) break;
					PlayerStats.StageCampaignProgress progress = PlayerStats.instance.GetStageCampaignProgress(regionStage.campaign.region, regionStage.campaign.order);
					progress.mission1Completed = true;
				}

				RegionData nextRegion = InventoryData.instance.GetRegionByOrder(region.order + 1);
				if (nextRegion != null)
				{
					// The next region is only recorded as pending. This handler does not unlock it
					// itself.
					PlayerStats.instance.pendingUnlockRegion = nextRegion.order;
				}
			}
		}
		// The save and the scene reload happen even when no next stage or region was found.
		PlayerStats.instance.Save();
		Loading.LoadNextScene("Menu");
	}

	public void OnCompleteCurrentRegionButLastStageButtonClicked()
	{
		StageData stage = PlayerStats.instance.GetNextStageCampaignToComplete();
		if (stage != null)
		{
			RegionData region = InventoryData.instance.GetRegionByOrder(stage.campaign.region);
			if (region != null)
			{
				for (int i = 1;;++i)
				{
					StageData regionStage = region.GetStageByOrder(i);
					StageData regionStageNext = region.GetStageByOrder(i + 1);
					// The loop stops when the following stage is missing, so the region's final
					// stage is left as it was. For example, in a region of 5 stages only stages 1
					// to 4 are marked.
					if (regionStage == null || regionStageNext == null) break;
					PlayerStats.StageCampaignProgress progress = PlayerStats.instance.GetStageCampaignProgress(regionStage.campaign.region, regionStage.campaign.order);
					progress.mission1Completed = true;
				}
			}
		}
		PlayerStats.instance.Save();
		Loading.LoadNextScene("Menu");
	}

	public void OnTestCloudLoginButtonClicked()
	{
		Loading.LoadNextScene("GPGSTest");
	}

	public void OnTestLocalNotificationsButtonClicked()
	{
		Loading.LoadNextScene("LocalNotificationTest");
	}

	public void OnUnlockAllItemsButtonClicked()
	{
		List<PlayerItemData> allItems = InventoryData.instance.GetAllPlayerItems();
		for (int i = 0; i < allItems.Count; ++i)
		{
			var item = allItems[i];
			int remainingBlueprints = item.GetRemainingBlueprintsForMaxUpgrade();
			PlayerStats.PlayerItemProgress progress = item.GetProgress();
			// Adds whatever is still missing for the maximum upgrade and clamps the total at zero.
			// The item is then unlocked whatever its earlier state.
			progress.blueprintsCollected = Mathf.Max(0, progress.blueprintsCollected + remainingBlueprints);
			progress.locked = false;
		}
		PlayerStats.instance.Save();
	}

	public void OnSetMoneyButtonClicked()
	{
		// Turns an absolute target into a delta for AddCurrency. For example, target 1000 with 250
		// held adds 750, and target 100 with 250 held adds -150. Negative targets are clamped to
		// 0. int.Parse throws on text that is not a whole number, and in that case no currency is
		// changed.
		int newAmount = Mathf.Max(0, int.Parse(inputFieldMoney.text));
		int currentAmount = CurrencyManager.instance.GetCurrency(CurrencyData.Type.Money);
		int toAdd = newAmount - currentAmount;
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Money, toAdd);
		PlayerStats.instance.Save();
	}
	public void OnSetGoldButtonClicked()
	{
		int newAmount = Mathf.Max(0, int.Parse(inputFieldGold.text));
		int currentAmount = CurrencyManager.instance.GetCurrency(CurrencyData.Type.Gold);
		int toAdd = newAmount - currentAmount;
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Gold, toAdd);
		PlayerStats.instance.Save();
	}
	public void OnSetScrapsButtonClicked()
	{
		int newAmount = Mathf.Max(0, int.Parse(inputFieldScraps.text));
		int currentAmount = CurrencyManager.instance.GetCurrency(CurrencyData.Type.Scrap);
		int toAdd = newAmount - currentAmount;
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Scrap, toAdd);
		PlayerStats.instance.Save();
	}
	public void OnSetEnergyButtonClicked()
	{
		int newAmount = Mathf.Max(0, int.Parse(inputFieldEnergy.text));
		int currentAmount = CurrencyManager.instance.GetCurrency(CurrencyData.Type.Energy);
		int toAdd = newAmount - currentAmount;
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Energy, toAdd);
		PlayerStats.instance.Save();
	}

	public void OnShowRateDialogButtonClicked()
	{
		MenuManager.instance.StartCoroutine("ShowReviewPrompt");
	}

	public void OnOpenConsoleButtonClicked()
	{
		console.gameObject.SetActive(true);
		// The console and this panel are shown one at a time. The panel hides itself once the
		// console is shown.
		this.gameObject.SetActive(false);
	}

	public void OnResetIAPsOfferTimeButtonClicked()
	{
		var iaps = InventoryData.instance.iaps;
		for (int i = 0; i < iaps.Count; ++i)
		{
			iaps[i].ResetLimitedOfferTime();
		}
	}
}
