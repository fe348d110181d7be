/*
 * Pickup handler that adds quantity to the game's money, plays the sound and spawns a reward label
 * showing quantity, placed over the item's screen position in the HUD container.
 */
using UnityEngine;

public class ItemMoney : Item
{
	[Header("Money")]
	public int quantity = 1;
	public AudioClip audioClipPicked;
	public RewardLabelInGame moneyLabelPrefab;

	protected override void OnPlayerPickItem ()
	{
		GameManager.instance.money += quantity;
		AudioManager.instance.gameSource.PlayOneShot(audioClipPicked);
		RewardLabelInGame rewardLabel = Instantiate<RewardLabelInGame>(moneyLabelPrefab);
		rewardLabel.value = quantity;
		rewardLabel.transform.SetParent(GameObject.FindGameObjectWithTag("InGameHUDContainer").transform);
		UITools.WorldToScreenSpace(rewardLabel.transform as RectTransform, transform.position);
	}
}
