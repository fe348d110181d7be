/*
 * Shows the player vehicle's health as one icon per point of maximum health; the base container
 * draws icons at or above current health as spent. On vehicle change or body initialization it
 * fetches the new health bar, swaps the header icon to that bar's icon, and rebuilds the row.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HealthContainerHUD : ItemContainerHUD
{
    public Image healthIcon;

    private HealthBar healthBar;
    
    protected override void Start()
    {
        // Start sets only the health bar, not the header icon; the icon is first updated by the
        // event handlers.
        healthBar = Mambo.GetPlayer().vehicle.GetHealthBar();
        base.Start();
    }
    
    protected override int GetNumItems()
    {
        return healthBar.maxHealth;
    }

    protected override Sprite GetItemSprite()
    {
        return healthBar.hudSprite;
    }

    protected override bool IsItemAvailable(int index)
    {
        return healthBar.health > index;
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
        healthBar = Mambo.GetPlayer().vehicle.GetHealthBar();
        healthIcon.sprite = healthBar.hudIcon;
        ReloadItems();
    }

    void OnMamboBodyInitialized()
    {
        healthBar = Mambo.GetPlayer().vehicle.GetHealthBar();
        healthIcon.sprite = healthBar.hudIcon;
        ReloadItems();
    }
}
