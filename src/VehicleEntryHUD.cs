/*
 * Shows the name, description and icon of a vehicle; assigning the vehicle property refreshes them
 * at once, and each vehicle change event reassigns it from the player's current vehicle.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleEntryHUD : MonoBehaviour
{
	public Text labelName;
	public Text labelDescription;
	public Image icon;
	public Transform container;

	private VehicleData _vehicle;

	public VehicleData vehicle {
		get { return _vehicle; }
		set {
			_vehicle = value;
			UpdateInfo();
		}
	}

	private void OnEnable()
	{
		EventManager.instance.onVehicleChange.AddListener(OnVehicleChange);
	}

	private void OnDisable()
	{
		EventManager.instance.onVehicleChange.RemoveListener(OnVehicleChange);
	}

	private void UpdateInfo()
	{
		if (_vehicle != null)
		{
			labelName.text = _vehicle.GetLocalizedName();
			labelDescription.text = _vehicle.GetLocalizedDescription();
			icon.sprite = _vehicle.icon;
		}
	}

	private void OnVehicleChange()
	{
		vehicle = Mambo.GetPlayer().vehicle.data;

		// The container is only ever switched on here, for any vehicle other than on foot; this
		// class never hides it.
		if (vehicle.type != VehicleData.Type.OnFoot)
		{
			container.gameObject.SetActive(true);
		}
	}
}
