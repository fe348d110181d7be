/*
 * Pickup handler that adds five seconds of mission time, shows a localized HUD label over the item
 * and plays the sound on the GUI source.
 */
using UnityEngine;

public class ItemTime : Item
{
	public AudioClip audioClipPicked;
	public UnityEngine.UI.Text labelPrefab;

	protected override void OnPlayerPickItem ()
	{
		GameManager.instance.AddMissionRemainingTime(5f);
		var label = Instantiate<UnityEngine.UI.Text>(labelPrefab);
		label.text = SmartLocalization.LanguageManager.Instance.GetTextValue("PowerUpTime");
		label.transform.SetParent(GameObject.FindGameObjectWithTag("InGameHUDContainer").transform);
		UITools.WorldToScreenSpace(label.transform as RectTransform, transform.position);
		AudioManager.instance.guiSource.PlayOneShot(audioClipPicked);
	}
}
