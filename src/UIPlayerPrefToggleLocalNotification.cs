using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Toggle))]
public class UIPlayerPrefToggleLocalNotification : UIPlayerPrefToggle
{
    private bool _checkPermissions = false;

    protected override void Awake()
    {
        base.Awake();

        // The toggle shows off while notifications are not registered, even if the saved value
        // says on.
        if (!NotificationManager.IsRegisteredForNotifications() && _toggle.isOn)
        {
            _toggle.isOn = false;
        }
    }

    public override void OnValueChanged(bool value)
    {
        // Turning it on without registration only requests registration. The preference is not
        // written here, and Update watches for registration to succeed.
        if (value && !NotificationManager.IsRegisteredForNotifications())
        {
            _checkPermissions = true;
            NotificationManager.RegisterForNotifications();
        }
        else
        {
            _checkPermissions = false;
            base.OnValueChanged(value);
        }
    }

    private void Update()
    {
        // Polls every frame while a request is outstanding and, once registration reports
        // success, forces the toggle on and writes the preference, which also ends the polling
        // (setting an unchanged isOn raises no event).
        if (_checkPermissions && NotificationManager.IsRegisteredForNotifications())
        {
            _toggle.isOn = true;
            OnValueChanged(true);
        }
    }
}
