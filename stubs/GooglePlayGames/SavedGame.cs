// Stands in for Google Play Games' saved-games API (GooglePlayGames.BasicApi and
// GooglePlayGames.BasicApi.SavedGame), the part src/SaveGame/StorageUtilsImplAndroid.cs calls. Plain
// stand-in of the cloud service: the saved games are kept in memory (emptied when the engine stand-in
// resets). Every answer comes back through the callback on a later frame (PlayGamesHelperObject), and is
// an AuthenticationError while the player is signed out (see PlayGamesPlatform).
// - Open gives an open snapshot of the game (an empty one for a name never committed; it is listed only
//   once committed). Read needs an open snapshot and gives the data it was opened with.
// - Commit needs an open snapshot and closes it; it stores the data with the updated description and
//   played time and stamps the time (UTC). The game's calls come from one device: a commit replaces
//   the stored version, and no conflict is kept for a later open to settle.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
	/// <summary>Where an answer may come from.</summary>
	public enum DataSource
	{
		ReadNetworkOnly
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	using GooglePlayGames.BasicApi;
	using GooglePlayGames.OurUtils;

	public enum SavedGameRequestStatus
	{
		Success = 1,
		AuthenticationError = -3,
		BadInputError = -4
	}

	/// <summary>How an open settles two versions of a game saved from different places.</summary>
	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime
	}

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
		string Filename { get; }
		/// <summary>The description written by the last commit.</summary>
		string Description { get; }
		/// <summary>When the game was last committed (UTC).</summary>
		DateTime LastModifiedTimestamp { get; }
	}

	/// <summary>Picks one of two conflicting versions (manual conflict resolution).</summary>
	public interface IConflictResolver
	{
	}

	public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

	/// <summary>The changes a commit makes to a game's metadata; unset ones stay as they were.</summary>
	public struct SavedGameMetadataUpdate
	{
		internal string description;
		internal TimeSpan? playedTime;

		public struct Builder
		{
			private SavedGameMetadataUpdate _update;

			public Builder WithUpdatedDescription(string description)
			{
				_update.description = description;
				return this;
			}

			public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
			{
				_update.playedTime = playedTime;
				return this;
			}

			// No cover image is kept: nothing reads it.
			public Builder WithUpdatedPngCoverImage(byte[] pngCoverImage)
			{
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return _update;
			}
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void Delete(ISavedGameMetadata metadata);
	}

	/// <summary>One version of a saved game, as the cloud holds it or as a snapshot gives it.</summary>
	internal class SavedGameMetadata : ISavedGameMetadata
	{
		public string Filename { get; set; }
		public string Description { get; set; }
		public DateTime LastModifiedTimestamp { get; set; }
		public bool IsOpen { get; set; }
		public TimeSpan TotalTimePlayed;
		public byte[] data = new byte[0];

		public SavedGameMetadata Copy(bool open)
		{
			SavedGameMetadata copy = (SavedGameMetadata)MemberwiseClone();
			copy.IsOpen = open;
			return copy;
		}

		public override string ToString()
		{
			return string.Format("[SavedGame {0}: \"{1}\", modified {2:o}, played {3}]", Filename, Description, LastModifiedTimestamp, TotalTimePlayed);
		}
	}

	/// <summary>The cloud's saved games, kept in memory.</summary>
	internal class SavedGameClient : ISavedGameClient
	{
		private readonly Dictionary<string, SavedGameMetadata> _games = new Dictionary<string, SavedGameMetadata>();
		private readonly Func<bool> _isAuthenticated;

		public SavedGameClient(Func<bool> isAuthenticated)
		{
			_isAuthenticated = isAuthenticated;
		}

		internal void Clear()
		{
			_games.Clear();
		}

		private static void Answer<T>(Action<SavedGameRequestStatus, T> callback, SavedGameRequestStatus status, T result)
		{
			PlayGamesHelperObject.RunOnGameThread(() => callback(status, result));
		}

		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!_isAuthenticated())
			{
				Answer(callback, SavedGameRequestStatus.AuthenticationError, (ISavedGameMetadata)null);
				return;
			}
			if (string.IsNullOrEmpty(filename))
			{
				Answer(callback, SavedGameRequestStatus.BadInputError, (ISavedGameMetadata)null);
				return;
			}

			SavedGameMetadata stored;
			if (!_games.TryGetValue(filename, out stored))
			{
				SavedGameMetadata empty = new SavedGameMetadata { Filename = filename, Description = string.Empty, IsOpen = true };
				Answer(callback, SavedGameRequestStatus.Success, (ISavedGameMetadata)empty);
				return;
			}
			Answer(callback, SavedGameRequestStatus.Success, (ISavedGameMetadata)stored.Copy(true));
		}

		public void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback)
		{
			List<ISavedGameMetadata> games = new List<ISavedGameMetadata>();
			if (!_isAuthenticated())
			{
				Answer(callback, SavedGameRequestStatus.AuthenticationError, games);
				return;
			}
			foreach (SavedGameMetadata stored in _games.Values)
			{
				games.Add(stored.Copy(false));
			}
			Answer(callback, SavedGameRequestStatus.Success, games);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			if (!_isAuthenticated())
			{
				Answer(completedCallback, SavedGameRequestStatus.AuthenticationError, (byte[])null);
				return;
			}
			SavedGameMetadata snapshot = metadata as SavedGameMetadata;
			if (snapshot == null || !snapshot.IsOpen)
			{
				Answer(completedCallback, SavedGameRequestStatus.BadInputError, (byte[])null);
				return;
			}
			Answer(completedCallback, SavedGameRequestStatus.Success, (byte[])snapshot.data.Clone());
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!_isAuthenticated())
			{
				Answer(callback, SavedGameRequestStatus.AuthenticationError, (ISavedGameMetadata)null);
				return;
			}
			SavedGameMetadata snapshot = metadata as SavedGameMetadata;
			if (snapshot == null || !snapshot.IsOpen || updatedBinaryData == null)
			{
				Answer(callback, SavedGameRequestStatus.BadInputError, (ISavedGameMetadata)null);
				return;
			}
			snapshot.IsOpen = false;

			SavedGameMetadata committed = snapshot.Copy(false);
			committed.data = (byte[])updatedBinaryData.Clone();
			if (updateForMetadata.description != null)
			{
				committed.Description = updateForMetadata.description;
			}
			if (updateForMetadata.playedTime.HasValue)
			{
				committed.TotalTimePlayed = updateForMetadata.playedTime.Value;
			}
			committed.LastModifiedTimestamp = DateTime.UtcNow;
			_games[snapshot.Filename] = committed;
			Answer(callback, SavedGameRequestStatus.Success, (ISavedGameMetadata)committed.Copy(false));
		}

		public void Delete(ISavedGameMetadata metadata)
		{
			if (_isAuthenticated() && metadata != null)
			{
				_games.Remove(metadata.Filename);
			}
		}
	}
}
