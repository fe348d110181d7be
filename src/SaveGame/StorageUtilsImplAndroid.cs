/*
 * Keeps local copies of Google Play Games saved games in files named <name>.gpg under the
 * persistent data path, and pushes local writes to the cloud. A write goes to the local file
 * first. The cloud save is then opened, its bytes are read back from that file and committed, and
 * FileWritten reports the cloud outcome. Synchronization lists the cloud saves, downloads those
 * that are unknown or newer than the stored metadata, writes them to disk and marks them needsync;
 * OverwriteFile later copies such files on. Plugin callbacks drive the shared flags, counters and
 * metadata dictionary, while the coroutine forms poll those flags with a timeout and run queued
 * fetches one at a time.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using UnityEngine;
using System.IO;
using System.Xml;
using GooglePlayGames;
using GooglePlayGames.OurUtils;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace SaveGame
{
	/// <summary>
	/// Every open of a cloud save in this class uses OpenWithAutomaticConflictResolution with
	/// UseLongestPlaytime, so conflicts are settled by the plugin during the open.
	/// </summary>
	public class StorageUtilsImplAndroid : StorageUtilsImpl
	{
		//The lock for sharing the file system   
		private object threadLock = new object();
		public ConflictCallback ConflictCB;

		/// <summary>
		/// Pairs the last cloud metadata seen for a file with needsync, which becomes true once
		/// cloud content is written to the local file and stays true until OverwriteFile copies it
		/// on.
		/// </summary>
		public class GPGSavedGame
		{
			public ISavedGameMetadata gpggame;
			public  bool needsync;
		}

		/// <summary>
		/// Keyed by the cloud save name, the same name given to BuildPath; an entry's timestamp is
		/// what syncs compare against to decide whether to download again.
		/// </summary>
		Dictionary<string, GPGSavedGame> metadata = new Dictionary<string, GPGSavedGame>();

		public event System.Action StorageChanged;
		public event FileWriteDelegate FileWritten;
		/// <summary>
		/// Only its count is read, as the initial pending count in Synchronize(callback); BuildPath
		/// would turn "sd.dat" into "sd.dat.gpg".
		/// </summary>
		List <string> FILES = new List<string>() { "sd.dat" };

		public const string MULTIDEVICE_KEY = "multidevice";

		/// <summary>
		/// Seconds, counted down by Time.deltaTime on each coroutine step, so they track real time
		/// only when the caller advances the enumerator once per frame.
		/// </summary>
		public float TIMEOUT_FILE_SECONDS = 20f;
		public float TIMEOUT_FETCH_SECONDS = 30f;

		private Texture2D mScreenImage;
		private bool ready = false;
		private bool fetching = false;

		/// <summary>
		/// Ticket counter and FIFO queue that serialize the coroutine fetches: a request runs only
		/// when no fetch is active and its ticket is at the head.
		/// </summary>
		private int fetchReqId = 0;
		private LinkedList<int> requestQueue = new LinkedList<int>();
		private bool fetchResult = false;

		/// <summary>
		/// Saves whose download, skip or failure has not been counted yet; the fetch ends when this
		/// reaches zero.
		/// </summary>
		private int fetchPendingDownloads;
		System.Action<SynchronizationState> fetchCallback;

		private int fetch_files_failed;
		private int fetch_files_success;

		/// <summary>
		/// True while the SynchronizeFile coroutine waits for SavedGameOpened or SavedGameLoaded to
		/// clear it.
		/// </summary>
		private bool syncFile;
		private bool syncFileResult;
		System.Action<SynchronizationState> syncCallback;

		bool useCloudStorage = true;

		private void writtenNotification(string filename, bool result)
		{
			if(FileWritten != null)
			{
				FileWritten(filename, result);
			}
		}

		public void ClearMetadatas()
		{
			metadata.Clear();
		}

		/// <summary>
		/// ready gates IsAvailable and is set only after the plugin's helper object is created.
		/// </summary>
		public void Init()
		{			
			Debug.Log("[StorageUtilsImplAndroid:Init]");
			CaptureScreenshot();

			PlayGamesHelperObject.CreateObject();

			ready = true;
		}

		public bool IsInitialized()
		{
			return ready;
		}

		public bool IsAvailable()
		{			
			if (!useCloudStorage)
				return false;

			// Five conditions must all hold: cloud use enabled, Init called, both the Unity social
			// user and the Play Games platform authenticated, and a saved-game client present.
			return IsInitialized() && Social.localUser.authenticated && (PlayGamesPlatform.Instance.SavedGame != null) && PlayGamesPlatform.Instance.IsAuthenticated();
		}

		/// <summary>
		/// Always false; conflicts never reach the caller because every open resolves them
		/// automatically.
		/// </summary>
		public bool HasConflicts()
		{
			return false;
		}

		public void EnableRemoteStorage(bool useRemote)
		{
			useCloudStorage = useRemote;
		} 

		public bool Exists(String filename)
		{
			// Requires both a metadata entry, set by a write or a download, and the local .gpg
			// file; a file on disk that was never seen in the cloud reports false.
			bool keyExists = metadata.ContainsKey(filename);
			bool pathExists = System.IO.File.Exists(BuildPath(filename));

			Debug.Log(string.Format("[StorageUtilsImplAndroid:Exists] Key: {0}, Path: {1}", keyExists, pathExists));

			return keyExists && pathExists;
		}

		public bool Delete( String file )
		{						
			Debug.Log("[StorageUtilsImplAndroid:Delete]");	
			(Social.Active as PlayGamesPlatform).SavedGame.Delete(metadata[file].gpggame);
			// The cloud save is removed through its stored metadata and the entry is forgotten,
			// but the local .gpg file stays; a file with no entry makes the indexer throw
			// KeyNotFoundException.
			metadata.Remove(file);
			return true;
		}

		public int WriteAllBytes(String file, byte[] bytes)
		{
			throw new System.NotImplementedException();
		}

		public int WriteAllText(String file, String text)
		{			
			Debug.Log("[StorageUtilsImplAndroid:WriteAllText]");	

			// The return value covers only the local write: 0 once the .gpg file is written, -1 if
			// that throws, with FileWritten reporting false at once. The cloud result arrives
			// later through SavedGameOpenedForWriting and SavedGameWritten.
			int result = 0;
			//We lock access to file
			lock (threadLock)
			{
				try
				{
					// The local file must be written before the cloud open, since
					// SavedGameOpenedForWriting reads the bytes to commit back from it.
					System.IO.File.WriteAllText(BuildPath(file), text);
				}
				catch (Exception e)
				{
					result = -1;
					writtenNotification(file, false);
					return result;
				}
			}

			(Social.Active as PlayGamesPlatform).SavedGame.
				OpenWithAutomaticConflictResolution(file, DataSource.ReadNetworkOnly, 
					ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpenedForWriting);

			return result;
		}

		public int WriteXml( String file, XmlDocument doc )
		{
			throw new System.NotImplementedException();
		}

		public XmlDocument ReadXml(String file)
		{
			throw new System.NotImplementedException();
		}

		public byte[] ReadAllBytes( String file )
		{
			throw new System.NotImplementedException();
		}

		public string[] ReadAllLines( String file)
		{
			throw new System.NotImplementedException();
		}

		public string ReadAllText(String file)
		{
			// We lock access to file  
			lock (threadLock)
			{
				// A missing file makes File.ReadAllText throw FileNotFoundException out of this
				// method.
				return System.IO.File.ReadAllText(BuildPath(file));
			}
		}

		public void Synchronize(System.Action<SynchronizationState> callback)
		{
			// Callback form: it neither joins the request queue nor sets fetching, and downloads
			// every listed save through SaveGamesReceivedForceNetwork. fetchCallback stays set
			// afterwards, so later coroutine fetches also invoke it when they finish.
			fetchCallback = callback;
			fetch_files_failed = 0;
			fetch_files_success = 0;
			// Replaced by the real number of saves once the listing succeeds.
			fetchPendingDownloads = FILES.Count;

			(Social.Active as PlayGamesPlatform).SavedGame.FetchAllSavedGames(DataSource.ReadNetworkOnly, SaveGamesReceivedForceNetwork);
		}

		public IEnumerator<SynchronizationState> Synchronize()
		{
			// Downloads only saves that are unknown or newer than their stored metadata; it yields
			// SYNC while waiting, then TIME_OUT, SUCCEEDED or FAILED as its last value.
			Debug.Log("[StorageUtilsImplAndroid] Synchronizing...");

			//Generate an id
			int id = fetchReqId++;
			requestQueue.AddLast(id);

			//Wait until fetching is false
			while (fetching || requestQueue.First.Value != id) {
				Debug.Log (string.Format("Request {0} waiting", id));
								
				yield return SynchronizationState.SYNC;
			}

			Debug.Log (string.Format("Request {0} fetching", id));

			//Set fetching as true
			fetching = true;
			requestQueue.RemoveFirst ();

			Debug.Log("[StorageUtilsImplAndroid:Synchronize]");

			// At 30 s and steps of 0.02 s, the fetch gets about 1500 steps before it times out.
			float time = TIMEOUT_FETCH_SECONDS;

			// Reset before the listing request because the callbacks add to these counters and
			// fetchResult is taken from fetch_files_failed.
			fetch_files_failed = 0;
			fetch_files_success = 0;

			(Social.Active as PlayGamesPlatform).SavedGame.FetchAllSavedGames(DataSource.ReadNetworkOnly, SaveGamesReceived);

			// fetching is cleared by whichever callback accounts for the last pending save, or by
			// a failed listing.
			while (fetching)
			{
				time -= Time.deltaTime;

				if (time < 0f)
				{
					// A fetch whose answers never arrive ends here, so the requests queued behind
					// it can run.
					fetching = false;
					yield return SynchronizationState.TIME_OUT;
					yield break;
				}
				else
				{
					yield return SynchronizationState.SYNC;
				}
			}

			// fetchResult is true only if no file failed during the fetch that just ended.
			yield return fetchResult ? SynchronizationState.SUCCEEDED : SynchronizationState.FAILED;
		}

		public IEnumerator<SynchronizationState> SynchronizeForceNetwork()
		{
			//Generate an id
			int id = fetchReqId++;
			requestQueue.AddLast(id);

			//Wait until fetching is false
			while (fetching || requestQueue.First.Value != id) {
				Debug.Log (string.Format("Request {0} waiting", id));

				yield return SynchronizationState.SYNC;
			}

			Debug.Log (string.Format("Request {0} fetching", id));

			//Set fetching as true
			fetching = true;
			requestQueue.RemoveFirst ();

			Debug.Log("[StorageUtilsImplAndroid:SynchronizeForceNetwork]");

			float time = TIMEOUT_FETCH_SECONDS;
			fetch_files_failed = 0;
			fetch_files_success = 0;
			
			(Social.Active as PlayGamesPlatform).SavedGame.FetchAllSavedGames(DataSource.ReadNetworkOnly, SaveGamesReceivedForceNetwork);

			while (fetching)
			{
				time -= Time.deltaTime;

				if (time < 0f)
				{
					// As in Synchronize(), clearing the flag lets the next queued request start
					// even though this fetch's callbacks have not arrived.
					fetching = false;
					yield return SynchronizationState.TIME_OUT;
					yield break;
				}
				else
				{
					yield return SynchronizationState.SYNC;
				}
			}

			yield return fetchResult ? SynchronizationState.SUCCEEDED : SynchronizationState.FAILED;
		}

		public IEnumerator<SynchronizationState> SynchronizeFile(String file)
		{
			// Not queued with the fetches; it waits on syncFile and reads syncFileResult, both set
			// by SavedGameOpened and SavedGameLoaded.
			Debug.Log("[StorageUtilsImplAndroid:SynchronizeFile]" + file);
			syncFile = true;

			float time = TIMEOUT_FILE_SECONDS;

			(Social.Active as PlayGamesPlatform).SavedGame.OpenWithAutomaticConflictResolution(
				file,
				DataSource.ReadNetworkOnly,
				ConflictResolutionStrategy.UseLongestPlaytime,
				SavedGameOpened);

			while (syncFile)
			{
				time -= Time.deltaTime;

				// Once the time is used up, each further step yields TIME_OUT and the loop keeps
				// waiting until a callback clears syncFile; only then is the final result yielded.
				if (time < 0f)
				{
					yield return SynchronizationState.TIME_OUT;
				}
				else
				{
					yield return SynchronizationState.SYNC;
				}
			}

			Debug.Log("[StorageUtilsImplAndroid:SynchronizeFile] result " + syncFileResult);

			yield return syncFileResult ? SynchronizationState.SUCCEEDED : SynchronizationState.FAILED;
		}

		public void SynchronizeFile(String file, System.Action<SynchronizationState> callback)
		{
			// syncFile is not set here, and syncCallback stays set afterwards, so later results of
			// the coroutine form also invoke it.
			syncCallback = callback;

			(Social.Active as PlayGamesPlatform).SavedGame.OpenWithAutomaticConflictResolution(
				file,
				DataSource.ReadNetworkOnly,
				ConflictResolutionStrategy.UseLongestPlaytime,
				SavedGameOpened);
		}

		public bool OverwriteFile(string other, string mine)
		{
			// Copies the downloaded content of mine to the path other, used as given and not
			// passed through BuildPath, then clears needsync so each download is copied once. A
			// file with no metadata entry throws KeyNotFoundException.
			if (metadata[mine].needsync)
			{
				Debug.Log("[StorageUtilsImplAndroid:OverwriteFile] sync needed! " + mine);

				// We lock access to file  
				lock (threadLock)
				{
					// ReadAllText takes threadLock again while it is already held; C# locks are
					// reentrant for the same thread, so this does not block.
					System.IO.File.WriteAllText(other, ReadAllText(mine));
				}
				metadata[mine].needsync = false;
				return true;
			}

			Debug.Log("[StorageUtilsImplAndroid:OverwriteFile] sync NOT needed! " + mine);
			return false;
		}

		public bool OverwriteFile(StorageUtilsImpl storage, string other, string mine)
		{
			// Mine wins when the other storage lacks the file or holds an older copy. Example:
			// other at 10:00 and mine at 10:05 copies mine across and clears needsync, while other
			// at 10:05 and mine at 10:00 changes nothing. The copy goes through the other
			// storage's WriteAllText, outside threadLock.
			System.DateTime otherDate = storage.GetFileDate(other);
			Debug.Log("[StorageUtilsImplAndroid:OverwriteFile] 2. Local Time: " + otherDate);

			System.DateTime myDate = GetFileDate(mine);
			Debug.Log("[StorageUtilsImplAndroid:OverwriteFile] 2. Cloud Time: " + myDate);

			//If our copy of that game does not exist or is older than the cloud
			if(!storage.Exists(other) || otherDate < myDate)
			{
				Debug.Log("[StorageUtilsImplAndroid:OverwriteFile] sync needed! " + mine);
				storage.WriteAllText(other, ReadAllText(mine));
				metadata[mine].needsync = false;
				return true;
			}
			else
			{
				Debug.Log("[StorageUtilsImplAndroid:OverwriteFile 2] sync NOT needed! " + mine);
				return false;
			}
		}

		public String GetFileOwner(String file)
		{
			// Holds the device model that SavedGameOpenedForWriting stores as the description.
			return metadata[file].gpggame.Description;
		}

		public DateTime GetFileDate(String file)
		{
			DateTime time = metadata[file].gpggame.LastModifiedTimestamp;

			// Utc timestamps are turned into local time; Local and Unspecified ones pass through
			// unchanged.
			if(time.Kind == DateTimeKind.Utc)
			{
				time = time.ToLocalTime();
			}

			return time;
		}

		public void SavedGameOpenedForWriting(SavedGameRequestStatus status, ISavedGameMetadata game)
		{
			// Answers WriteAllText's open: success commits the local file's bytes as the new cloud
			// content, and failure reports FileWritten false with the game's name or an empty
			// name.
			if(status == SavedGameRequestStatus.Success)
			{
				// CaptureScreenshot has an empty body, so with no texture held the commit carries
				// no cover image.
				if(mScreenImage == null)
				{
					CaptureScreenshot();
				}

				byte[] imageData = mScreenImage != null ? mScreenImage.EncodeToPNG() : null;

				Debug.Log("[SavedGameOpenedForWriting]Saving to " + game);
				byte[] savedData = null;
				{
					// game.Filename is the name given to the open, so BuildPath finds the file
					// WriteAllText just wrote; Encoding.Default matches the decoding in the load
					// callbacks.
					savedData = System.Text.Encoding.Default.GetBytes(ReadAllText(game.Filename));
				}

				// The played time is the time elapsed since DateTime's start, so when device
				// clocks agree a later commit records a longer played time and wins under
				// UseLongestPlaytime.
				long ticks = DateTime.UtcNow.Ticks;
				TimeSpan ts = TimeSpan.FromTicks(ticks);

				SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
				builder = builder.WithUpdatedPlayedTime(ts)					
					.WithUpdatedDescription(SystemInfo.deviceModel);

				if(imageData != null)
				{
					Debug.Log("Save image of len " + imageData.Length);
					builder = builder.WithUpdatedPngCoverImage(imageData);
				}
				else
				{
					Debug.Log("No image avail");
				}

				SavedGameMetadataUpdate updatedMetadata = builder.Build();

				(Social.Active as PlayGamesPlatform).SavedGame.CommitUpdate(game, updatedMetadata, savedData, SavedGameWritten);
			}
			else
			{
				Debug.LogWarning("[SavedGameOpenedForWriting] Error opening game: " + status);
				string filename = (game != null) ? game.Filename : string.Empty;

				writtenNotification(filename, false);
			}
		}

		public void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
		{
			// On success the returned metadata replaces the stored entry, so its timestamp is what
			// later syncs compare against and this write is not fetched back as newer. New entries
			// start with needsync false. Success is reported only with a non-null game.
			if(status == SavedGameRequestStatus.Success)
			{
				if(game != null)
				{
					Debug.Log("Game " + game.Filename + " written");

					if(metadata.ContainsKey(game.Filename))
					{
						metadata[game.Filename].gpggame = game;
					}
					else
					{
						metadata[game.Filename] = new GPGSavedGame();
						metadata[game.Filename].gpggame = game;
					}
				}
			}
			else
			{
				Debug.LogWarning("Error saving game: " + status);
			}

			string name = (game != null) ? game.Filename : string.Empty;
			if(game != null)
				writtenNotification(name, status == SavedGameRequestStatus.Success);
			else
				writtenNotification(name, false);
		}		

		public void SavedGameLoaded(SavedGameRequestStatus status, string file, byte[] data)
		{
			// Single-file read result: non-empty data is written to the .gpg file and marked
			// needsync, while null or empty data fails. syncFile is cleared either way.
			// metadata[file] must exist; if it does not, the indexer throws inside the try and the
			// result is false.
			if(status == SavedGameRequestStatus.Success && data != null && data.Length > 0)
			{
				Debug.Log("SaveGameLoaded, success=" + status);
				Debug.Log("SaveGameLoaded, success=" + file);

	 
				//We lock access to file  
				lock(threadLock)
				{
					try
					{
						//save the data
						System.IO.File.WriteAllText(BuildPath(file), System.Text.Encoding.Default.GetString(data));

						//Signal that it needs a synchronization
						Debug.Log("SaveGameLoaded, success=" + file + " needs synchronization");						
						metadata[file].needsync = true;

						syncFileResult = true;
					}
					catch(Exception e)
					{
						syncFileResult = false;
					}
				}
			}
			else
			{
				syncFileResult = false;
				Debug.LogWarning("Error reading game: " + status + ", data: " + (data == null ? "null" : "OK") + ", length: " + (data == null ? "-" : data.Length.ToString()));
			}
			syncFile = false;

			if (syncCallback != null)
				syncCallback(syncFileResult ? SynchronizationState.SUCCEEDED : SynchronizationState.FAILED);
		}

		public void FetchSavedGameLoaded(SavedGameRequestStatus status, string file, byte[] data)
		{
			// Decremented first, so every outcome (success, empty data or a write error) uses up
			// one slot. Example: with 3 pending and results ok, fail, ok, the third call reaches
			// zero and sets fetchResult false.
			fetchPendingDownloads--;

			if(status == SavedGameRequestStatus.Success && data != null && data.Length > 0)
			{
				Debug.Log("FetchSavedGameLoaded, success=" + status);
				Debug.Log("FetchSavedGameLoaded, file=" + file);


				//We lock access to file  
				lock(threadLock)
				{
					try
					{
						//save the data
						System.IO.File.WriteAllText(BuildPath(file), System.Text.Encoding.Default.GetString(data));

						//Signal that it needs a synchronization
						Debug.Log("FetchSavedGameLoaded, file=" + file + " needs synchronization");						
						metadata[file].needsync = true;
						fetch_files_success++;
					}
					catch(Exception e)
					{
						fetch_files_failed++;
					}
				}
			}
			else
			{
				Debug.LogWarning("Error reading game: " + status + ", data: " + (data == null ? "null" : "OK") + ", length: " + (data == null ? "-" : data.Length.ToString()));
				fetch_files_failed++;
			}

			if(fetchPendingDownloads == 0)
			{
				fetching = false;
				fetchResult = (fetch_files_failed == 0);

				if(fetchCallback != null)
					fetchCallback(fetchResult ? SynchronizationState.SUCCEEDED : SynchronizationState.FAILED);
			}

		}

		public void SavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
		{
			// A known file is downloaded only if its cloud timestamp is newer than the stored one,
			// and an unknown file is always downloaded; an equal or older timestamp ends as
			// success with nothing written.
			if(status == SavedGameRequestStatus.Success)
			{
				Debug.LogWarning("[StorageUtilsImplAndroid:SavedGameOpened] game: " + game.Filename + "  opened");

				string name = game.Filename;
				if(metadata.ContainsKey(name))
				{
					Debug.Log("Metadata exists, checking the timestamp");
					if(game.LastModifiedTimestamp > metadata[name].gpggame.LastModifiedTimestamp)
					{
						Debug.Log("New savegame for: " + name);

						ISavedGameMetadata known = metadata[name].gpggame;
						(Social.Active as PlayGamesPlatform).SavedGame.ReadBinaryData(game, (readStatus, data) => {
							// Metadata is replaced when the read returns; a failed read puts the old
							// timestamp back for the next comparison.
							metadata[name].gpggame = game;
							SavedGameLoaded(readStatus, name, data);
							if (!syncFileResult)
								ForgetFailedRead(name, known);
						});
					}
					else
					{
						Debug.Log("The savegame is older: " + name);

						syncFile = false;
						syncFileResult = true;
						if (syncCallback != null)
							syncCallback(syncFileResult ? SynchronizationState.SUCCEEDED : SynchronizationState.FAILED);
					}
				}
				else
				{
					Debug.Log("New savegame for: " + name);

					(Social.Active as PlayGamesPlatform).SavedGame.ReadBinaryData(game, (readStatus, data) => {
						// The entry is created inside the read callback, before SavedGameLoaded
						// needs it, and a failed read removes it again.
						metadata[name] = new GPGSavedGame();
						metadata[name].gpggame = game;
						SavedGameLoaded(readStatus, name, data);
						if (!syncFileResult)
							ForgetFailedRead(name, null);
					});
				}
			}
			else
			{
				Debug.LogWarning("Error opening game: " + status);
				syncFile = false;
				syncFileResult = false;

				if (syncCallback != null)
					syncCallback(syncFileResult ? SynchronizationState.SUCCEEDED : SynchronizationState.FAILED);
			}
		}

		public void FetchSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
		{
			// Reached from both listings for saves that were not open. Metadata is replaced before
			// the read, and the previous value, null for a new entry, is kept for
			// ForgetFailedRead.
			if(status == SavedGameRequestStatus.Success)
			{
				if(!metadata.ContainsKey(game.Filename))
				{
					metadata[game.Filename] = new GPGSavedGame();
				}

				ISavedGameMetadata known = metadata[game.Filename].gpggame;
				metadata[game.Filename].gpggame = game;

				string name = game.Filename;

				(Social.Active as PlayGamesPlatform).SavedGame.ReadBinaryData(game, (readStatus, data) => {
					Debug.Log("[StorageUtilsImplAndroid:SaveGamesReceived] Reading..." + name);
					// FetchSavedGameLoaded returns nothing, so a failed read shows only as the
					// failure counter growing during the call.
					int failed = fetch_files_failed;
					FetchSavedGameLoaded(readStatus, name, data);
					if (fetch_files_failed > failed)
						ForgetFailedRead(name, known);
				});
			}
			else
			{
				Debug.LogWarning("Fetch Error opening game: " + status);				
				// A failed open still uses up this file's slot in the pending count, so the fetch
				// can finish, and counts as a failed file.
				fetchPendingDownloads--;
				fetch_files_failed++;

				if (fetchPendingDownloads == 0)
				{
					fetching = false;
					fetchResult = (fetch_files_failed == 0);

					if (fetchCallback != null)
						fetchCallback(fetchResult ? SynchronizationState.SUCCEEDED : SynchronizationState.FAILED);
				}
			}
		}

		/// <summary>
		/// After a failed read the file's metadata is as before the open (none for a file not known
		/// yet), so the next sync downloads it again.
		/// </summary>
		void ForgetFailedRead(string file, ISavedGameMetadata known)
		{
			if (known == null)
				metadata.Remove(file);
			else
				metadata[file].gpggame = known;
		}

		public void CaptureScreenshot()
		{
		}

		void SaveGamesReceived(SavedGameRequestStatus status, List<ISavedGameMetadata> saves)
		{
			// Handles the listing for Synchronize().
			Debug.Log("[StorageUtilsImplAndroid:SaveGamesReceived]");

			if (status == SavedGameRequestStatus.Success)
			{
				// Set to the full count before any per-save work, then each save either starts a
				// download or is accounted for at once. Example: with 2 saves, one unchanged and
				// one newer, the unchanged one takes pending from 2 to 1 and the download's
				// callback takes it to 0.
				fetchPendingDownloads = saves.Count;

				if(fetchPendingDownloads > 0)
				{
					// handle reading or writing of saved game.
					for(int i = 0; i < saves.Count; i++)
					{
						string name = saves[i].Filename;

						ISavedGameMetadata game = saves[i];

						bool fetchFromCloud = true;
						if(metadata.ContainsKey(name))
						{
							Debug.Log("Metadata exists, checking the timestamp");
							fetchFromCloud = false;
							if(game.LastModifiedTimestamp > metadata[name].gpggame.LastModifiedTimestamp)
							{
								Debug.Log("New savegame for: " + name);
								fetchFromCloud = true;
							}
							else
							{
								Debug.Log("The savegame is older: " + name);
							}
						}

						if(fetchFromCloud)
						{
							// Open saves are read directly; the others are opened first and read
							// in FetchSavedGameOpened.
							if(!game.IsOpen)
							{
								Debug.Log("[StorageUtilsImplAndroid:SaveGamesReceived] " + name + " is not opened");

								(Social.Active as PlayGamesPlatform).SavedGame.OpenWithAutomaticConflictResolution(
									name,
									DataSource.ReadNetworkOnly,
									ConflictResolutionStrategy.UseLongestPlaytime,
									FetchSavedGameOpened);
							}
							else
							{
								(Social.Active as PlayGamesPlatform).SavedGame.ReadBinaryData(
									game,
									(readStatus, data)=> {
									Debug.Log("[StorageUtilsImplAndroid:SaveGamesReceived] Reading..." + name);
									FetchSavedGameLoaded(readStatus, name, data);							
								});
							}
						}
						else
						{
							fetchPendingDownloads--;

							if (fetchPendingDownloads == 0)
							{
								fetching = false;
								fetchResult = (fetch_files_failed == 0);

								if (fetchCallback != null)
									fetchCallback(fetchResult ? SynchronizationState.SUCCEEDED : SynchronizationState.FAILED);							
							}
						}
						
					}
				}
				else
				{
					// An empty listing ends the fetch at once; the counters were reset before the
					// request, so this reports success.
					fetching = false;
					fetchResult = (fetch_files_failed == 0);

					if(fetchCallback != null)
						fetchCallback(fetchResult ? SynchronizationState.SUCCEEDED : SynchronizationState.FAILED);
				}					
			}
			else
			{
				// A failed listing ends the fetch as failed with no file touched.
				fetching = false;
				fetchResult = false;

				if (fetchCallback != null)
					fetchCallback(fetchResult ? SynchronizationState.SUCCEEDED : SynchronizationState.FAILED);
			}
		}

		void SaveGamesReceivedForceNetwork(SavedGameRequestStatus status, List<ISavedGameMetadata> saves)
		{
			// Handles the listing like SaveGamesReceived but skips the timestamp check, and an
			// empty listing always reports success.
			Debug.Log("[StorageUtilsImplAndroid:SaveGamesReceivedForceNetwork]");

			if (status == SavedGameRequestStatus.Success)
			{
				fetchPendingDownloads = saves.Count;

				if(fetchPendingDownloads > 0)
				{
					// handle reading or writing of saved game.
					for(int i = 0; i < saves.Count; i++)
					{
						string name = saves[i].Filename;

						ISavedGameMetadata game = saves[i];

						if(!game.IsOpen)
						{
							Debug.Log("[StorageUtilsImplAndroid:SaveGamesReceived] " + name + " is not opened");

							(Social.Active as PlayGamesPlatform).SavedGame.OpenWithAutomaticConflictResolution(
								name,
								DataSource.ReadNetworkOnly,
								ConflictResolutionStrategy.UseLongestPlaytime,
								FetchSavedGameOpened);
						}
						else
						{
							(Social.Active as PlayGamesPlatform).SavedGame.ReadBinaryData(
								game,
								(readStatus, data)=> {
								Debug.Log("[StorageUtilsImplAndroid:SaveGamesReceived] Reading..." + name);
								FetchSavedGameLoaded(readStatus, name, data);							
							});
						}
					}
				}
				else
				{
					fetching = false;
					fetchResult = true;

					if(fetchCallback != null)
						fetchCallback(fetchResult ? SynchronizationState.SUCCEEDED : SynchronizationState.FAILED);
				}					
			}
			else
			{
				fetching = false;
				fetchResult = false;

				if (fetchCallback != null)
					fetchCallback(fetchResult ? SynchronizationState.SUCCEEDED : SynchronizationState.FAILED);
			}
		}

		public string BuildPath(string file)
		{
			// Example: "sd.dat" maps to persistentDataPath/sd.dat.gpg; every local file access
			// here goes through this, except the other path in OverwriteFile(other, mine).
			return Path.Combine( Application.persistentDataPath, file + ".gpg" );
		}

		/// <summary>
		/// Has an empty body; conflicts are left to the automatic resolution chosen in each open
		/// call.
		/// </summary>
		public void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData)
		{
		}
	}
}
