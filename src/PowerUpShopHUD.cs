using UnityEngine;

/// <summary>
/// Power-up shop HUD (before start an stage)
/// </summary>
public class PowerUpShopHUD : MonoBehaviour
{
	/// <summary>
	/// Power-ups to display
	/// </summary>
	public System.Collections.Generic.List<PowerUpData> powerUps;

	/// <summary>
	/// Power-up item prefab
	/// </summary>
	public PowerUpShopItem powerUpItemPrefab;

	/// <summary>
	/// Power-up container transform
	/// </summary>
	public Transform powerUpContainer;

	//---
	//MONO BEHAVIOUR FUNCTIONS
	//---
	private void Start()
	{
		// Clears any placeholder items left in the container before populating it.
		powerUpContainer.DestroyChildren();

		for (int i = 0; i < powerUps.Count; i++)
		{
			PowerUpShopItem item = Instantiate(powerUpItemPrefab);
			item.data = powerUps[i];
			// worldPositionStays false keeps the prefab's layout values under the container.
			item.transform.SetParent(powerUpContainer, false);
		}
	}
}
