/// <summary>
/// A form whose button calls NotificationManager.RegisterForNotifications and then PopForm.
/// </summary>
public class UIAllowNotifications : UIForm
{
    public void OnAllowNotificationsButtonClicked()
    {
        NotificationManager.RegisterForNotifications();
        PopForm();
    }
}
