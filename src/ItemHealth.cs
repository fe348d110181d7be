/*
 * Pickup handler that raises the player vehicle's health bar by quantity, then shows a localized
 * HUD label over the item's screen position and plays the pick-up sound.
 */
using UnityEngine;

public class ItemHealth : Item
{
	public UnityEngine.UI.Text labelPrefab;
	public AudioClip audioClipPicked;
	[Header("Health")]
	public int quantity = 1;

	protected override void OnPlayerPickItem ()
	{
		Mambo mambo = Mambo.GetPlayer();
		mambo.vehicle.GetHealthBar().health += quantity;
		var label = Instantiate<UnityEngine.UI.Text>(labelPrefab);
		label.text = SmartLocalization.LanguageManager.Instance.GetTextValue("PowerUpHealth");
		label.transform.SetParent(GameObject.FindGameObjectWithTag("InGameHUDContainer").transform);
		UITools.WorldToScreenSpace(label.transform as RectTransform, transform.position);
		AudioManager.instance.gameSource.PlayOneShot(audioClipPicked);
	}
}
