// Stands in for Google Play Games' PlayGamesPlatform (GooglePlayGames): the social platform with its
// sign-in and its saved-games client (see SavedGame.cs). Plain stand-in of the sign-in service: the
// player is signed out unless a test signs in with PlayGamesPlatform.TestSignIn(), which also makes this
// the active social platform (Social.Active). When the engine stand-in resets, the player is signed out
// and the saved games are emptied.
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private class PlayGamesLocalUser : ILocalUser
		{
			private readonly PlayGamesPlatform _platform;

			public PlayGamesLocalUser(PlayGamesPlatform platform)
			{
				_platform = platform;
			}

			public bool authenticated
			{
				get { return _platform.IsAuthenticated(); }
			}
		}

		private static readonly PlayGamesPlatform _instance = new PlayGamesPlatform();

		private readonly PlayGamesLocalUser _localUser;
		private readonly SavedGameClient _savedGameClient;
		private bool _signedIn;

		static PlayGamesPlatform()
		{
			EngineLoop.Resetting += () =>
			{
				_instance._signedIn = false;
				_instance._savedGameClient.Clear();
			};
		}

		private PlayGamesPlatform()
		{
			_localUser = new PlayGamesLocalUser(this);
			_savedGameClient = new SavedGameClient(IsAuthenticated);
		}

		public static PlayGamesPlatform Instance
		{
			get { return _instance; }
		}

		public ILocalUser localUser
		{
			get { return _localUser; }
		}

		/// <summary>The saved-games client; it answers AuthenticationError while the player is signed out.</summary>
		public ISavedGameClient SavedGame
		{
			get { return _savedGameClient; }
		}

		public bool IsAuthenticated()
		{
			return _signedIn;
		}

		/// <summary>For tests only: the player signs in, and this becomes the active social platform.</summary>
		public static void TestSignIn()
		{
			_instance._signedIn = true;
			Social.Active = _instance;
		}
	}
}
