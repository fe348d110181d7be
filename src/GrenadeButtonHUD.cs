/*
 * Button that raises the grenade click event. It keeps its icon set to the HUD sprite of the
 * player vehicle's current grenade slot, refreshing it at Start and whenever the vehicle changes
 * or the body is initialized.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrenadeButtonHUD : MonoBehaviour
{
    public Button button;
    public Image icon;
    public Transform tutorial;

    void Start()
    {
        UpdateInfo();
    }

    public void OnEnable()
    {
        EventManager.instance.onVehicleChange.AddListener(OnVehicleChange);
        EventManager.instance.onMamboBodyInitialized.AddListener(OnMamboBodyInitialized);
    }

    public void OnDisable()
    {
        EventManager.instance.onVehicleChange.RemoveListener(OnVehicleChange);
        EventManager.instance.onMamboBodyInitialized.RemoveListener(OnMamboBodyInitialized);
    }

    public void OnClick()
    {
        // Only raises the event; the listeners handle the throw.
        EventManager.instance.onGrenadeButtonClick.Invoke();
    }

    public void OnVehicleChange()
    {
        UpdateInfo();
    }

    public void OnMamboBodyInitialized()
    {
        UpdateInfo();
    }

    void UpdateInfo()
    {
        icon.sprite = Mambo.GetPlayer().vehicle.GetGrenadeSlot().data.hud;
    }
}
