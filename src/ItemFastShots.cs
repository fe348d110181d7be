/*
 * Pickup that grants the player's body the FastShots power-up. It then shows a localized label on
 * the tagged in-game HUD container at the item's screen position and plays a pick sound.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class ItemFastShots : Item
{
	public Text labelPrefab;
	public AudioClip audioClipPicked;

	protected override void OnPlayerPickItem()
	{		
		MamboBody body = Mambo.GetPlayer().body;
		body.AddPowerUp(MamboBody.MamboBodyPowerUpType.FastShots);

		Text label = Instantiate<Text>(labelPrefab);
		label.text = LanguageManager.Instance.GetTextValue("PowerUpFastShots");
		label.transform.SetParent(GameObject.FindGameObjectWithTag("InGameHUDContainer").transform);
		UITools.WorldToScreenSpace (label.transform as RectTransform , this.transform.position);

		AudioManager.instance.gameSource.PlayOneShot(audioClipPicked);
    }
}
