/*
 * Grenade version of the item container: it shows one icon per grenade the slot can hold, and
 * icons past the current count appear spent. Each rebuild also places a pin marker in a separate
 * container, aligned under every icon. The slot is looked up in Start before the base builds the
 * row. It is looked up again, followed by a rebuild, on vehicle change or body initialization.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class GrenadeContainerHUD : ItemContainerHUD
{
    public Transform pinPrefab;
    public RectTransform pinContainer;

    private GrenadeSlot slot;

    protected override void Start()
    {
        slot = Mambo.GetPlayer().vehicle.GetGrenadeSlot();
        base.Start();
    }

    protected override void ReloadItems()
    {
        base.ReloadItems();

        pinContainer.DestroyChildren();

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform itemTransform = transform.GetChild(i);
            
            Transform pin = Instantiate(pinPrefab);
            pin.SetParent(pinContainer, false);
            // Takes x from the icon and y from the pin container, so the pins sit on one row, each
            // under its icon.
            pin.position = new Vector3(itemTransform.transform.position.x, pinContainer.transform.position.y, 0f);
        }
    }

    protected override int GetNumItems()
    {
        return slot.maxGrenades;
    }

    protected override Sprite GetItemSprite()
    {
        return slot.data.hud;
    }

    protected override bool IsItemAvailable(int index)
    {
        return slot.numGrenades > index;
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
        slot = Mambo.GetPlayer().vehicle.GetGrenadeSlot();
        ReloadItems();
    }

    void OnMamboBodyInitialized()
    {
        slot = Mambo.GetPlayer().vehicle.GetGrenadeSlot();
        ReloadItems();
    }
}
