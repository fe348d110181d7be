/*
 * Pickup handler that switches the player to vehicle's type when vehicle is set.
 */
using UnityEngine;

public class ItemVehicle : Item
{
	[Header("Vehicle")]
	public VehicleData vehicle;

	protected override void OnPlayerPickItem ()
	{
		if (vehicle != null)
		{
			Mambo.GetPlayer().ChangeVehicle(vehicle.type);
		}
	}
}
