/*
 * Shows only the vehicle preview matching the player's current vehicle type. It refreshes at start
 * and on each vehicle change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehiclePreviewHUDSwitcher : MonoBehaviour
{
	public Transform onFoot;
	public Transform horse;
	public Transform ironArmor;
	public Transform motorbike;
	public Transform jetski;

	private void Start()
	{
		// The event listener only reacts to later changes, so the first state is set here.
		UpdateInfo();
	}

	private void OnEnable()
	{
		EventManager.instance.onVehicleChange.AddListener(UpdateInfo);
	}

	private void OnDisable()
	{
		EventManager.instance.onVehicleChange.RemoveListener(UpdateInfo);
	}

	private void UpdateInfo()
	{
		VehicleData.Type type = Mambo.GetPlayer().vehicle.data.type;
		// A type outside these five leaves every preview hidden.
		onFoot.gameObject.SetActive(type == VehicleData.Type.OnFoot);
		horse.gameObject.SetActive(type == VehicleData.Type.Horse);
		ironArmor.gameObject.SetActive(type == VehicleData.Type.IronArmor);
		motorbike.gameObject.SetActive(type == VehicleData.Type.Motorbike);
		jetski.gameObject.SetActive(type == VehicleData.Type.Jetski);
	}
}
