/*
 * Pickup handler that only plays its pick-up sound.
 */
using UnityEngine;

public class ItemMegaBomb : Item
{
	[Header("Mega bomb")]
	public AudioClip audioClipPicked;

	protected override void OnPlayerPickItem ()
	{
		AudioManager.instance.gameSource.PlayOneShot(audioClipPicked);
	}
}
