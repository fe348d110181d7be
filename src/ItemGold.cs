/*
 * Pickup that adds its quantity to the stage's collected gold and plays a sound. It also shows a
 * reward label carrying that quantity on the in-game HUD at the item's screen position.
 */
using UnityEngine;

public class ItemGold : Item
{
	[Header("Gold")]
	public int quantity = 1;
	public AudioClip audioClipPicked;
    public RewardLabelInGame goldLabelPrefab;

	protected override void OnPlayerPickItem()
	{
		GameManager.instance.gold += this.quantity;
		AudioManager.instance.gameSource.PlayOneShot(audioClipPicked);
        
        RewardLabelInGame label = Instantiate<RewardLabelInGame>(goldLabelPrefab);
        label.value = quantity;
        label.transform.SetParent(GameObject.FindGameObjectWithTag("InGameHUDContainer").transform);
		UITools.WorldToScreenSpace (label.transform as RectTransform , this.transform.position);
    }
}
