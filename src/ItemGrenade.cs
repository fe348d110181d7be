/*
 * A pickup whose handler adds quantity grenades to the player vehicle's grenade slot, plays the
 * pick-up sound on the game source and spawns a localized label in the HUD container, placed over
 * the item's screen position.
 */
using UnityEngine;

public class ItemGrenade : Item
{
	[Header("Grenade")]
	public SpriteRenderer sp;
	public AudioClip audioClipPicked;
	public RewardLabelInGame grenadeLabelPrefab;
	public UnityEngine.UI.Text labelPrefab;
	public Vector2 iconSize = Vector2.one;
	public int quantity = 1;

	protected override void Start ()
	{
		base.Start();
		// The sprite starts hidden, but it still anchors the editor gizmo.
		sp.enabled = false;
	}

	protected override void OnPlayerPickItem ()
	{
		Mambo mambo = Mambo.GetPlayer();
		mambo.vehicle.GetGrenadeSlot().numGrenades += quantity;
		AudioManager.instance.gameSource.PlayOneShot(audioClipPicked);
		var label = Instantiate<UnityEngine.UI.Text>(labelPrefab);
		label.text = SmartLocalization.LanguageManager.Instance.GetTextValue("PowerUpGrenade");
		label.transform.SetParent(GameObject.FindGameObjectWithTag("InGameHUDContainer").transform);
		UITools.WorldToScreenSpace(label.transform as RectTransform, transform.position);
	}

	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.grey;
		// Draws iconSize as a flat wire box on the sprite while the item is selected in the
		// editor.
		Gizmos.DrawWireCube(sp.transform.position, new Vector3(iconSize.x, iconSize.y, 0));
	}
}
