// Stands in for the game's cloud sign-in service, CloudLogin. Plain stand-in written from the caller
// (UISettings): the player is logged in when signed in to the Play Games stand-in (signed out unless a
// test signs in), and a login signs nobody in: it answers whether the player already is.
using System;
using GooglePlayGames;

public static class CloudLogin
{
	public static bool IsLogged()
	{
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}

	/// <summary>Tries to log in and answers through the callback: true only when already signed in.</summary>
	public static void Login(Action<bool> callback)
	{
		callback(IsLogged());
	}
}
