/*
 * Pickup handler that refills the player body's magazine to maxBullets, adds the InfiniteAmmo
 * power-up, shows a localized HUD label over the item's screen position and plays the pick-up
 * sound.
 */
using UnityEngine;

public class ItemInfiniteAmmo : Item
{
	public UnityEngine.UI.Text labelPrefab;
	public AudioClip audioClipPicked;

	protected override void OnPlayerPickItem ()
	{
		Mambo mambo = Mambo.GetPlayer();
		mambo.body.magazine.numBullets = mambo.body.magazine.maxBullets;
		mambo.body.AddPowerUp(MamboBody.MamboBodyPowerUpType.InfiniteAmmo);
		var label = Instantiate<UnityEngine.UI.Text>(labelPrefab);
		label.text = SmartLocalization.LanguageManager.Instance.GetTextValue("PowerUpInfiniteAmmo");
		label.transform.SetParent(GameObject.FindGameObjectWithTag("InGameHUDContainer").transform);
		UITools.WorldToScreenSpace(label.transform as RectTransform, transform.position);
		AudioManager.instance.gameSource.PlayOneShot(audioClipPicked);
	}
}
