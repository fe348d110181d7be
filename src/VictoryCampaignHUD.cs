/*
 * Builds the campaign victory screen in Start. For each mission that is complete but not yet
 * rewarded, it adds experience, prize currency and blueprints to running totals, marks stage
 * progress and queues staged animations; money and gold collected in the stage are added too.
 * Experience and blueprints go to the player's pending rewards, while money and gold are credited
 * through CurrencyManager after the total panel appears. Each queued coroutine raises
 * _animationDelay as soon as it starts, so mission animations, then rows, then totals show one
 * after another. A successful rewarded video then doubles the money and gold.
 */
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class VictoryCampaignHUD : MonoBehaviour
{
	public Text regionLabel;
	public Text stageLabel;
	public Button nextButton;
	public Button videoButton;
	public UICurrencyPrice totalCurrency1;
	public UICurrencyPrice totalCurrency2;
	public UICurrencyPrice totalCurrency3;
	public SecondaryMissionHUD missionHUD1;
	public SecondaryMissionHUD missionHUD2;
	public SecondaryMissionHUD missionHUD3;
	public Transform rewardsContainer;
	public Transform totalRewardRoot;
	public Transform rewardRowPrefab;
	public UIPendingRewards pendingRewards;

	/// <summary>
	/// Shared cumulative wait for the reveal coroutines. Each adds its step before its first yield,
	/// so every later call waits longer.
	/// </summary>
	private float _animationDelay = 0f;
	private int _totalMoney = 0;
	private int _totalGold = 0;
	private int _totalExp = 0;
	private List<Blueprint> _totalBlueprints = new List<Blueprint>();
	/// <summary>
	/// -1 until a video is requested; it matches success events to this screen's request.
	/// </summary>
	private int _videoRequestID = -1;

	private void Start()
	{
		MenuManager.justStageVictory = true;

		UIHeader header = UIHeader.instance;
		if (header != null)
		{
			header.gameObject.SetActive(true);
			header.EnableInteraction(false);
			header.ShowMessages(false);
			header.backButton.gameObject.SetActive(false);
			header.homeButton.gameObject.SetActive(false);
			header.addGoldButton.gameObject.SetActive(false);
			header.Show();
		}

		// Example: with only mission 1 paying a prize and experience, plus collected money, the
		// mission animates at 1.2 s. The rows follow at 1.6, 2.0 and 2.4 s, the total at 3.2 s and
		// the buttons at 3.7 s.
		_animationDelay = 0.6f;

		StageData stage = GameManager.instance.stage;
		RegionData region = InventoryData.instance.GetRegionByOrder(stage.campaign.region);
		regionLabel.text = region.GetLongLocalizedName();
		stageLabel.text = stage.GetLocalizedName();

		PlayerStats ps = PlayerStats.instance;
		PlayerStats.StageCampaignProgress progress = stage.GetCampaignProgress();
		GameManager gm = GameManager.instance;

		// A null next region or next stage means none exists with that order.
		RegionData nextRegion = InventoryData.instance.GetRegionByOrder(region.order + 1);
		StageData nextStage = region.GetStageByOrder(stage.campaign.order + 1);

		// This must run before mission1Completed is set below. A region unlock is queued only when
		// this is the last stage of its region, a later region exists and the main mission was
		// never completed before.
		if (nextRegion != null && nextStage == null && progress.mission1Completed == false)
		{
			ps.pendingUnlockRegion = nextRegion.order;
		}

		// Only complete, unrewarded missions pay out now. Complete ones already rewarded replay
		// the rewarded animation below, and incomplete ones play the fail animation.
		bool isComplete1 = !gm.mainMission.isRewarded && gm.mainMission.isComplete;
		bool isComplete2 = !gm.subMission1.isRewarded && gm.subMission1.isComplete;
		bool isComplete3 = !gm.subMission2.isRewarded && gm.subMission2.isComplete;

		if (isComplete1)
		{
			ComputeCurrency(CurrencyData.Type.Experience, stage.campaign.mission1.experience);
			ComputeCurrency(stage.campaign.mission1.prize.currency, stage.campaign.mission1.prize.quantity);
			ComputeBlueprints(stage.campaign.mission1.blueprintItem, stage.campaign.mission1.blueprintQuantity);
			progress.mission1Completed = true;

			AddMissionComplete(1);
		}

		if (isComplete2)
		{
			ComputeCurrency(CurrencyData.Type.Experience, stage.campaign.mission2.experience);
			ComputeCurrency(stage.campaign.mission2.prize.currency, stage.campaign.mission2.prize.quantity);
			ComputeBlueprints(stage.campaign.mission2.blueprintItem, stage.campaign.mission2.blueprintQuantity);
			progress.mission2Completed = true;

			AddMissionComplete(2);
		}

		if (isComplete3)
		{
			ComputeCurrency(CurrencyData.Type.Experience, stage.campaign.mission3.experience);
			ComputeCurrency(stage.campaign.mission3.prize.currency, stage.campaign.mission3.prize.quantity);
			ComputeBlueprints(stage.campaign.mission3.blueprintItem, stage.campaign.mission3.blueprintQuantity);
			progress.mission3Completed = true;

			AddMissionComplete(3);
		}

		// Rows are added after every mission animation is queued, so they reveal after the last
		// one.
		if (isComplete1)
		{
			AddMissionRewardRow(stage.campaign.mission1);
		}
		else if (gm.mainMission.isComplete)
		{
			missionHUD1.PlayRewardedAnimation();
		}
		else
		{
			missionHUD1.PlayFailAnimation();
		}

		if (isComplete2)
		{
			AddMissionRewardRow(stage.campaign.mission2);
		}
		else if (gm.subMission1.isComplete)
		{
			missionHUD2.PlayRewardedAnimation();
		}
		else
		{
			missionHUD2.PlayFailAnimation();
		}

		if (isComplete3)
		{
			AddMissionRewardRow(stage.campaign.mission3);
		}
		else if (gm.subMission2.isComplete)
		{
			missionHUD3.PlayRewardedAnimation();
		}
		else
		{
			missionHUD3.PlayFailAnimation();
		}

		// gm.money and gm.gold hold what the coin and gold pickups collected during the stage.
		if (gm.money > 0)
		{
			ComputeCurrency(CurrencyData.Type.Money, gm.money);
			AddRewardRow(LanguageManager.Instance.GetTextValue("RewardCollected"), new CurrencyPrice(CurrencyData.Type.Money, gm.money));
		}

		if (gm.gold > 0)
		{
			ComputeCurrency(CurrencyData.Type.Gold, gm.gold);
			AddRewardRow(LanguageManager.Instance.GetTextValue("RewardCollected"), new CurrencyPrice(CurrencyData.Type.Gold,  gm.gold));
		}

		// Slot 1 always holds money and is hidden at zero. Slots 2 and 3 are packed with gold then
		// experience, skipping zeros. For example, no gold and 50 experience puts experience in
		// slot 2 and hides slot 3.
		totalCurrency1.price = new CurrencyPrice(CurrencyData.Type.Money, _totalMoney);
		if (_totalMoney == 0)
		{
			totalCurrency1.gameObject.SetActive(false);
		}

		if (_totalGold > 0)
		{
			totalCurrency2.price = new CurrencyPrice(CurrencyData.Type.Gold, _totalGold);

			if (_totalExp > 0)
			{
				totalCurrency3.price = new CurrencyPrice(CurrencyData.Type.Experience, _totalExp);
			}
			else
			{
				totalCurrency3.gameObject.SetActive(false);
			}
		}
		else
		{
			if (_totalExp > 0)
			{
				totalCurrency2.price = new CurrencyPrice(CurrencyData.Type.Experience, _totalExp);
				totalCurrency3.gameObject.SetActive(false);
			}
			else
			{
				totalCurrency2.gameObject.SetActive(false);
				totalCurrency3.gameObject.SetActive(false);
			}
		}

		// Stays hidden until ShowTotalReward, which starts after every row has raised the delay.
		totalRewardRoot.gameObject.SetActive(false);
		StartCoroutine(ShowTotalReward());

		videoButton.gameObject.SetActive(false);
		nextButton.gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		EventManager.instance.onVideoRewardSuccessEvent.AddListener(OnVideoRewardSuccessEvent);
	}

	private void OnDisable()
	{
		EventManager.instance.onVideoRewardSuccessEvent.RemoveListener(OnVideoRewardSuccessEvent);
	}

	/// <summary>
	/// Money and gold only accumulate here, while experience also becomes a pending reward at once.
	/// Other currency types are ignored.
	/// </summary>
	private void ComputeCurrency(CurrencyData.Type type, int quantity)
	{
		switch (type)
		{
			case CurrencyData.Type.Money:
				_totalMoney += quantity;
				break;
			case CurrencyData.Type.Gold:
				_totalGold += quantity;
				break;
			case CurrencyData.Type.Experience:
				_totalExp += quantity;
				PlayerStats.instance.pendingRewards.Add(PlayerStats.PendingReward.CreateExperienceReward(quantity));
				break;
			default:
				break;
		}
	}

	private void ComputeBlueprints(PlayerItemData item, int quantity)
	{
		// A null item or a zero quantity adds nothing.
		if (item != null && quantity > 0)
		{
			_totalBlueprints.Add(Blueprint.CreatePlayerItemBlueprint(item, quantity));
			PlayerStats.instance.pendingRewards.Add(PlayerStats.PendingReward.CreateBlueprintReward(item.ident, quantity));
		}
	}

	IEnumerator ShowTotalReward()
	{
		// Reveals 0.8 s after the last queued row or mission animation.
		_animationDelay += 0.8f;
		yield return new WaitForSeconds(_animationDelay);
		totalRewardRoot.gameObject.SetActive(true);

		yield return new WaitForSeconds(0.5f);

		PlayerStats.instance.Save(false);

		int scraps = PlayerStats.instance.CalcScrapsFromBlueprintPendingRewards();
		DeltaDNAManager.SendMissionCompletedEvent(new VirtualCurrency(_totalMoney, _totalGold, scraps, _totalBlueprints));
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Money, _totalMoney);
		CurrencyManager.instance.AddCurrency(CurrencyData.Type.Gold, _totalGold);

		// The video offer appears only when there is money or gold to double.
		videoButton.gameObject.SetActive(_totalMoney > 0 || _totalGold > 0);
		nextButton.gameObject.SetActive(true);
		
		yield return null;
	}

	IEnumerator ShowRewardRow(RewardRow row)
	{
		_animationDelay += 0.4f;
		yield return new WaitForSeconds(_animationDelay);
		row.gameObject.SetActive(true);

		yield return null;
	}

	IEnumerator ShowMissionComplete(SecondaryMissionHUD m)
	{
		_animationDelay += 0.6f;
		yield return new WaitForSeconds(_animationDelay);
		m.PlayCompleteAnimation();

		yield return null;
	}

	private void AddRewardRow(string text, CurrencyPrice prize)
	{
		RewardRow row = Instantiate<Transform>(rewardRowPrefab).GetComponent<RewardRow>();
		row.title.text = text;
		row.prize.price = prize;
		row.transform.SetParent(rewardsContainer, false);
		row.gameObject.SetActive(false);
		// The string form still runs the coroutine up to its first yield immediately, so the delay
		// grows in call order.
		StartCoroutine("ShowRewardRow", row);
	}

	private void AddMissionComplete(int numMission)
	{
		SecondaryMissionHUD row = null;

		switch (numMission)
		{
			case 1: row = missionHUD1; break;
			case 2: row = missionHUD2; break;
			case 3: row = missionHUD3; break;
			default: break;
		}

		StartCoroutine(ShowMissionComplete(row));
	}

	private void AddMissionRewardRow(StageMission mission)
	{
		// A mission can add two rows with the same mission text, one for its prize and one for its
		// experience. Each is skipped when its amount is zero.
		if (mission.prize.quantity > 0)
		{
			string text = mission.data.GetText(mission.arg1, mission.arg2);
			AddRewardRow(text, mission.prize);
		}

		if (mission.experience > 0)
		{
			string text = mission.data.GetText(mission.arg1, mission.arg2);
			CurrencyPrice prize = new CurrencyPrice(CurrencyData.Type.Experience, mission.experience);
			AddRewardRow(text, prize);
		}
	}

	public void OnClickButtonContinue()
	{
		StageData stage = GameManager.instance.stage;
		// The continue event is sent only for stages in region 1, carrying the stage order.
		if (stage.campaign.region == 1)
		{
			DeltaDNAManager.SendFTUELevelContinue(stage.campaign.order);
		}
		
		gameObject.SetActive(false);
		pendingRewards.gameObject.SetActive(true);
	}

	public void OnVideoButtonClicked()
	{
		_videoRequestID = VideoRewardManager.instance.RequestAndPlayVideo(true, DeltaDNAManager.AdReward.DoubleProfitsCampaign);
	}

	private void OnVideoRewardSuccessEvent(int requestID)
	{
		// Success events for other requests are ignored.
		if (_videoRequestID == requestID)
		{
			videoButton.gameObject.SetActive(false);
			// Reset so the doubling rows reveal at 0.4 s and 0.8 s instead of after the earlier
			// sequence.
			_animationDelay = 0f;

			UICurrencyPrice moneyUI = null;
			UICurrencyPrice goldUI = null;
			// Finds which total slot shows money and which shows gold, since their positions
			// depend on the packing in Start.
			foreach (UICurrencyPrice row in new UICurrencyPrice[] { totalCurrency1, totalCurrency2, totalCurrency3 })
			{
				if (row.price != null)
				{
					switch (row.price.currency)
					{
						case CurrencyData.Type.Money:
							moneyUI = row;
							break;
						case CurrencyData.Type.Gold:
							goldUI = row;
							break;
						default:
							break;
					}
				}
			}
			
			// Snapshot taken before doubling. For example, 120 money and 5 gold add rows and
			// credits of 120 and 5, and the totals become 240 and 10.
			int money = _totalMoney;
			int gold = _totalGold;
			
			if (money > 0)
			{
				AddRewardRow(LanguageManager.Instance.GetTextValue("VideoDoublesProfit"), new CurrencyPrice(CurrencyData.Type.Money, money));
				CurrencyManager.instance.AddCurrency(CurrencyData.Type.Money, money);
				_totalMoney += money;
				
				if (moneyUI != null)
				{
					moneyUI.price.quantity = _totalMoney;
				}
			}

			if (gold > 0)
			{
				AddRewardRow(LanguageManager.Instance.GetTextValue("VideoDoublesProfit"), new CurrencyPrice(CurrencyData.Type.Gold, gold));
				CurrencyManager.instance.AddCurrency(CurrencyData.Type.Gold, gold);
				_totalGold += gold;
				
				if (goldUI != null)
				{
					goldUI.price.quantity = _totalGold;
				}
			}

			// Hides the total and the Next button for one second, then shows them again with the
			// doubled amounts.
			StartCoroutine(VideoRewardSuccessTotalRewardAnimation());

			PlayerStats.instance.Save(false);

			DeltaDNAManager.SendAdSuccessEvent(DeltaDNAManager.AdType.VideoReward, DeltaDNAManager.AdReward.DoubleProfitsCampaign, new VirtualCurrency(money, gold));
		}
	}

	private IEnumerator VideoRewardSuccessTotalRewardAnimation()
	{
		totalRewardRoot.gameObject.SetActive(false);
		nextButton.gameObject.SetActive(false);
		yield return new WaitForSeconds(1f);
		totalRewardRoot.gameObject.SetActive(true);
		nextButton.gameObject.SetActive(true);
	}
}
