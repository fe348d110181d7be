// Stands in for the game's cloud sign-in service, CloudLogin. Plain stand-in written from the caller
// (UISettings): the player is never logged in, and a login answers false.
using System;

public static class CloudLogin
{
	public static bool IsLogged()
	{
		return false;
	}

	/// <summary>Tries to log in and answers through the callback: always false here.</summary>
	public static void Login(Action<bool> callback)
	{
		callback(false);
	}
}
