/*
 * Shows the player vehicle's magazine as a row of bullet icons, one per bullet of capacity; the
 * base container draws the row and marks slots past the current bullet count as spent. The
 * magazine is refetched and the row rebuilt whenever the vehicle changes or the body is
 * initialized.
 */
using UnityEngine;
using UnityEngine.Events;

public class AmmoContainerHUD : ItemContainerHUD
{
    private Magazine magazine;
    
	protected override void Start()
	{
        // Must run before base.Start, which builds the row through GetNumItems and GetItemSprite
        // and so reads magazine.
        magazine = Mambo.GetPlayer().vehicle.GetMagazine();
		base.Start();
	}
    
    protected override int GetNumItems()
    {
        return magazine.maxBullets;
    }

    protected override Sprite GetItemSprite()
    {
        return magazine.ammo.hud;
    }

    protected override bool IsItemAvailable(int index)
    {
        // Slots are zero-based, so with 3 bullets slots 0 to 2 show loaded and slot 3 onward shows
        // spent.
        return magazine.numBullets > index;
    }

    protected override void OnEnable()
    {
        EventManager.instance.onVehicleChange.AddListener(OnVehicleChanged);
        EventManager.instance.onMamboBodyInitialized.AddListener(OnMamboBodyInitialized);

        base.OnEnable();
    }

    void OnDisable()
    {
        EventManager.instance.onVehicleChange.RemoveListener(OnVehicleChanged);
        EventManager.instance.onMamboBodyInitialized.RemoveListener(OnMamboBodyInitialized);
    }

    void OnVehicleChanged()
    {
        magazine = Mambo.GetPlayer().vehicle.GetMagazine();
        ReloadItems();
    }

    void OnMamboBodyInitialized()
    {
        magazine = Mambo.GetPlayer().vehicle.GetMagazine();
        ReloadItems();
    }
}
