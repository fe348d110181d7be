/*
 * Keeps the player's ammo panel and power-up icons in line with the player's current vehicle,
 * weapon and power-ups. Start and the four event handlers all call UpdateInfo, which reads the
 * player from Mambo.GetPlayer and recomputes every panel and icon from scratch, so the order in
 * which events arrive does not matter. Listeners are added in OnEnable and removed in OnDisable,
 * so the HUD only refreshes while it is active.
 */
using UnityEngine;

/// <summary>
/// Shows either Magazine or Cartridge-Belt HUD depeding on the current weapon
/// </summary>
public class PlayerStatsHUD : MonoBehaviour
{
	public Transform cartridgeBeltHUD;
	public Transform magazineHUD;
	public Transform flameBottleHUD;
	public Transform cannonLaserHUD;

	//---
	//Powerup icons
	//---
	public Transform powerUpVehicleIcon;
	public Transform powerUpInfiniteAmmoIcon;
	public Transform powerUpFireRateIcon;
	public Transform powerUpWeaponFlamethrowerIcon;
	public Transform powerUpWeaponRocketLauncherIcon;

	//---
	//Mono Behaviour
	//---
	private void Start()
	{
		UpdateInfo();
	}

	/// <summary>
	/// Start runs only once, so after the HUD is disabled and re-enabled it shows changes made
	/// while it was off only when a later event arrives.
	/// </summary>
	private void OnEnable()
	{
		EventManager.instance.onMamboBodyInitialized.AddListener(OnMamboBodyInitialized);
		EventManager.instance.onVehicleChange.AddListener(OnVehicleChange);
		EventManager.instance.onWeaponChange.AddListener(OnWeaponChange);
		EventManager.instance.onPowerUpChange.AddListener(OnPowerUpChange);
	}

	private void OnDisable()
	{
		EventManager.instance.onMamboBodyInitialized.RemoveListener(OnMamboBodyInitialized);
		EventManager.instance.onVehicleChange.RemoveListener(OnVehicleChange);
		EventManager.instance.onWeaponChange.RemoveListener(OnWeaponChange);
		EventManager.instance.onPowerUpChange.RemoveListener(OnPowerUpChange);
	}

	//---
	//Events
	//---
	private void OnMamboBodyInitialized()
	{
		UpdateInfo();
	}

	private void OnVehicleChange()
	{
		UpdateInfo();
	}

	private void OnWeaponChange()
	{
		UpdateInfo();
	}

	private void OnPowerUpChange()
	{
		UpdateInfo();
	}

	//---
	//Private Functions
	//---
	private void UpdateInfo()
	{
		Mambo player = Mambo.GetPlayer();
		MamboBody mamboBody = player.body;
		VehicleData vehicleData = player.vehicle.data;

		//---
		//Weapon/Ammo
		//---
		bool showMagazine = false;
		bool showCartridge = false;
		bool showFlameBottle = false;
		bool showCannonLaser = false;

		// IronArmor overrides the weapon's ammo: only the cannon laser panel shows, whatever
		// weapon the body holds.
		if (vehicleData.type == VehicleData.Type.IronArmor)
		{
			showCannonLaser = true;
		}
		else
		{
			AmmoData ammoData = player.body.weaponData.ammo;
			// At most one ammo panel becomes active, and an ammo type without a case here leaves
			// all four hidden.
			switch (ammoData.ammoType)
			{
				case AmmoData.AmmoType.Bullet:
					showMagazine = true;
					break;
				case AmmoData.AmmoType.Cartridge:
					showCartridge = true;
					break;
				case AmmoData.AmmoType.Flame:
					showFlameBottle = true;
					break;
				// Rockets share the magazine panel with bullets.
				case AmmoData.AmmoType.Rocket:
					showMagazine = true;
					break;
			}
		}


		magazineHUD.gameObject.SetActive(showMagazine);
		cartridgeBeltHUD.gameObject.SetActive(showCartridge);
		flameBottleHUD.gameObject.SetActive(showFlameBottle);
		cannonLaserHUD.gameObject.SetActive(showCannonLaser);

		//---
		//PowerUps
		//---

		powerUpVehicleIcon.gameObject.SetActive(vehicleData.type != VehicleData.Type.OnFoot);
		// The body-based icons also require the body object to be active, so they stay hidden
		// while it is inactive even if the power-up or weapon is set. The vehicle icon shows for
		// any vehicle type other than OnFoot.
		powerUpInfiniteAmmoIcon.gameObject.SetActive(mamboBody.gameObject.activeSelf && mamboBody.IsPowerUpEnabled(MamboBody.MamboBodyPowerUpType.InfiniteAmmo));
		powerUpFireRateIcon.gameObject.SetActive(mamboBody.gameObject.activeSelf && mamboBody.IsPowerUpEnabled(MamboBody.MamboBodyPowerUpType.FastShots));
		powerUpWeaponFlamethrowerIcon.gameObject.SetActive(mamboBody.gameObject.activeSelf && mamboBody.weaponData.category == WeaponData.Category.FlameThrower);
		powerUpWeaponRocketLauncherIcon.gameObject.SetActive(mamboBody.gameObject.activeSelf && mamboBody.weaponData.category == WeaponData.Category.RocketLauncher);
	}
}
