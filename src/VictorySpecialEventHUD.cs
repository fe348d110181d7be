using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VictorySpecialEventHUD : MonoBehaviour
{
	public UIPendingRewards pendingRewards;

	private void Start()
	{
		PlayerStats playerStats = PlayerStats.instance;
		StageData stage = GameManager.instance.stage;
		
		// Picks min(numPrizes, pending reward count) distinct rewards at random, e.g. 2 of 5, by
		// shuffling indexes rather than the list itself.
		List<int> indexes = new List<int>();
		playerStats.safeMisteryPendingRewards.Clear();
		// Both lists are cleared first so rewards from an earlier event never carry over.
		PlayerStats.misteryPendingRewards.Clear();
		for (int i = 0; i < stage.specialEvent.specialEvent.misteryRewards.Count; i++)
		{
			indexes.Add(i);
			Blueprint blueprint = stage.specialEvent.specialEvent.misteryRewards[i];
			// Blueprints of any other type get no pending reward, so the indexes past the end of
			// misteryPendingRewards are dropped below.
			if (blueprint.blueprintType == Blueprint.Type.Currency)
			{
				PlayerStats.misteryPendingRewards.Add(PlayerStats.PendingReward.CreateCurrencyReward(blueprint.currency, blueprint.quantity));
			}
			else if (blueprint.blueprintType == Blueprint.Type.PlayerItem)
			{
				PlayerStats.misteryPendingRewards.Add(PlayerStats.PendingReward.CreateBlueprintReward(blueprint.playerItem.ident, blueprint.quantity));
			}
		}

		int count = Mathf.Min(stage.specialEvent.numPrizes, PlayerStats.misteryPendingRewards.Count);
		indexes.RemoveAll(index => index >= PlayerStats.misteryPendingRewards.Count);
		indexes.Shuffle();
		for (int i = 0; i < count; i++)
		{
			playerStats.safeMisteryPendingRewards.Add(PlayerStats.misteryPendingRewards[indexes[i]]);
		}

		StartCoroutine(PendingRewardsCoroutine());
	}

	private IEnumerator PendingRewardsCoroutine()
	{
		yield return new WaitForSeconds (1f);
		pendingRewards.gameObject.SetActive(true);
	}
}
