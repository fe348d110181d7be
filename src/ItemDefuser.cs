/*
 * Spinning pickup that adds one defuser to the game manager's count and plays a pick sound.
 */
using UnityEngine;

public class ItemDefuser : Item
{
	public AudioClip audioClipPicked;

	protected override void Start()
	{
		base.Start();
		rigidBody.angularVelocity = 200;
	}

	protected override void OnPlayerPickItem()
	{
		GameManager.instance.defusers++;
		AudioManager.instance.gameSource.PlayOneShot(audioClipPicked);
	}
}
