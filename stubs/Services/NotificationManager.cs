// Stands in for the game's device notifications service, NotificationManager. Plain stand-in written
// from the callers (UIAllowNotifications, UIPlayerPrefToggleLocalNotification): it keeps whether the
// player registered for notifications (until the engine stand-in resets).
using UnityEngine;

public static class NotificationManager
{
	private static bool _registered;

	static NotificationManager()
	{
		EngineLoop.Resetting += () => _registered = false;
	}

	public static bool IsRegisteredForNotifications()
	{
		return _registered;
	}

	/// <summary>Registers the player for notifications (the device's permission is given).</summary>
	public static void RegisterForNotifications()
	{
		_registered = true;
	}
}
