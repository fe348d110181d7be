/*
 * Coin pickup that adds its value to the stage's collected money and plays a random pick sound.
 * This happens on touch or, for every coin still in the scene, automatically when the game is won.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemCoin : Item
{
	[Header("Coin")]
	public int value = 1;
	public List<AudioClip> audioClipsPicked;
    public RewardLabelInGame moneyLabelPrefab;

	protected override void Start()
	{
		base.Start();

		// The int overload excludes the upper bound, so horizontal speed is -3 to 2 and vertical
		// speed is 7 to 9.
		rigidBody.velocity = new Vector2(Random.Range(-3, 3), Random.Range(7, 10));
	}

	private void OnEnable()
	{
		EventManager.instance.onGameVictory.AddListener(OnGameVictory);
	}

	private void OnDisable()
	{
		EventManager.instance.onGameVictory.RemoveListener(OnGameVictory);
	}

	private void CoinPicked()
	{
		GameManager.instance.money += this.value;
		AudioManager.PlayOneShotRandom(audioClipsPicked);
	}

	protected override void OnPlayerPickItem()
	{
		CoinPicked();
	}

	private void OnGameVictory()
	{
		InstantiateEffects();
		CoinPicked();
		Destroy(this.gameObject);
	}
}
