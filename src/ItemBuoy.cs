using UnityEngine;

/// <summary>
/// The buoy the touch-screen tutorial puts out for the player to pick up; picking it up tells
/// the tutorial.
/// </summary>
public class ItemBuoy : Item
{
	protected override void OnPlayerPickItem()
	{
		EventManager.instance.onBuoyPick.Invoke();
	}
}
