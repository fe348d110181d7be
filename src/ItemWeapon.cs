/*
 * Pickup handler that hands the weapon power-up to the player body, then shows its localized name
 * twice: as a floating label over the item and as a HUD message entry with its card sprite.
 */
using UnityEngine;

public class ItemWeapon : Item
{
	public WeaponPowerUpData weaponData;
	public AudioClip audioClipPicked;
	public UnityEngine.UI.Text labelPrefab;

	protected override void OnPlayerPickItem ()
	{
		MamboBody playerBody = Mambo.GetPlayer().body;
		playerBody.ChangePowerUpWeapon(weaponData);
		var label = Instantiate<UnityEngine.UI.Text>(labelPrefab);
		label.text = weaponData.GetLocalizedName();
		label.transform.SetParent(GameObject.FindGameObjectWithTag("InGameHUDContainer").transform);
		UITools.WorldToScreenSpace(label.transform as RectTransform, transform.position);
		CanvasHUD.GetHUD().messageEntry.Show(weaponData.GetLocalizedName(), weaponData.cardSprite);
		AudioManager.instance.guiSource.PlayOneShot(audioClipPicked);
	}
}
