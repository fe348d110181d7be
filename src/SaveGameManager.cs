using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SaveGame;

/// <summary>
/// Keeps the player's profile, the JSON PlayerStats hands over, in the save file "sd": always on
/// the device, and also in the cloud (StorageUtilsImplAndroid on Google Play Games) while the
/// player is signed in. Loading first synchronizes with the cloud when it can; a cloud save that
/// differs from the device's and is newer is offered to the player, who keeps one of the two.
/// </summary>
public class SaveGameManager : MonoBehaviour
{
    public const string FILE = "sd";

    public static SaveGameManager instance = null;

    /// <summary>
    /// Set while a tutorial runs; the profile is not saved on leaving the app then, as a tutorial
    /// cannot resume halfway.
    /// </summary>
    public static bool isTutorialActive;

    public UISaveGameSync syncPanel;
    public UISaveGameConflict conflictPanel;
    /// <summary>
    /// Real seconds the sync result stays on screen.
    /// </summary>
    public float syncPanelHideDelay = 1.0f;

    public DebugLogger debugLogger = new DebugLogger();

    private enum Selection { None, Local, Remote }

    private StorageUtilsImplLocal _local = new StorageUtilsImplLocal();
    private StorageUtilsImplAndroid _remote = new StorageUtilsImplAndroid();
    private Selection _selection = Selection.None;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            Application.logMessageReceived += debugLogger.OnLogMessageReceived;
            _remote.Init();
            _remote.FileWritten += OnRemoteFileWritten;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
            Application.logMessageReceived -= debugLogger.OnLogMessageReceived;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && !isTutorialActive && PlayerStats.instance.isInitialized)
        {
            PlayerStats.instance.Save(true);
        }
    }

    /// <summary>
    /// Hands the profile's JSON to the callback, or an empty string when there is no profile yet.
    /// Without the cloud the callback runs before Load returns; with it, after the synchronization
    /// (and the player's choice, if asked).
    /// </summary>
    public void Load(Action<string> callback)
    {
        StartCoroutine(LoadCoroutine(callback));
    }

    /// <summary>
    /// Writes the profile on the device if saveLocal, and to the cloud too if saveRemote and the
    /// player is signed in (the cloud's answer comes later, to the log).
    /// </summary>
    public void Save(string clearJSON, bool saveLocal, bool saveRemote)
    {
        if (saveLocal)
        {
            if (_local.WriteAllText(FILE, clearJSON) != 0)
            {
                Debug.LogWarning("[SaveGameManager:Save] Local save failed");
            }
        }
        if (saveRemote && _remote.IsAvailable())
        {
            Debug.Log("[SaveGameManager:Save] Saving to the cloud");
            _remote.WriteAllText(FILE, clearJSON);
        }
    }

    /// <summary>
    /// Deletes the profile from the device, and from the cloud while signed in.
    /// </summary>
    public void Delete()
    {
        _local.Delete(FILE);
        if (_remote.IsAvailable() && _remote.Exists(FILE))
        {
            _remote.Delete(FILE);
        }
        Debug.Log("[SaveGameManager:Delete] Profile deleted");
    }

    public void UserSelectedLoadFromLocal()
    {
        _selection = Selection.Local;
    }

    public void UserSelectedLoadFromRemote()
    {
        _selection = Selection.Remote;
    }

    private IEnumerator LoadCoroutine(Action<string> callback)
    {
        if (_remote.IsAvailable())
        {
            Debug.Log("[SaveGameManager:Load] Synchronizing with the cloud");
            if (syncPanel != null)
            {
                syncPanel.gameObject.SetActive(true);
            }

            // The synchronization advances one step per frame until it leaves SYNC.
            SynchronizationState state = SynchronizationState.SYNC;
            IEnumerator<SynchronizationState> sync = _remote.Synchronize();
            while (sync.MoveNext())
            {
                state = sync.Current;
                if (state != SynchronizationState.SYNC)
                {
                    break;
                }
                yield return null;
            }
            Debug.Log("[SaveGameManager:Load] Synchronization " + state);

            if (syncPanel != null)
            {
                if (state == SynchronizationState.SUCCEEDED)
                {
                    syncPanel.ShowOkAndHide();
                }
                else
                {
                    syncPanel.ShowErrorAndHide();
                }
                StartCoroutine(HideSyncPanel());
            }

            if (state == SynchronizationState.SUCCEEDED)
            {
                yield return StartCoroutine(MergeWithRemote());
            }
        }

        string clearJSON = _local.Exists(FILE) ? _local.ReadAllText(FILE) : string.Empty;
        Debug.Log("[SaveGameManager:Load] " + (clearJSON.Length > 0 ? "Profile loaded" : "New profile"));
        callback(clearJSON);
    }

    /// <summary>
    /// After a synchronization the device's save is brought in line with the cloud's: a cloud save
    /// is copied when the device has none; when both differ, a newer cloud save is offered to the
    /// player and otherwise the device's save goes up to the cloud, as it does when only the device
    /// has one.
    /// </summary>
    private IEnumerator MergeWithRemote()
    {
        bool remoteExists = _remote.Exists(FILE);
        bool localExists = _local.Exists(FILE);

        if (remoteExists && !localExists)
        {
            Debug.Log("[SaveGameManager:Load] Copying the cloud save");
            _remote.OverwriteFile(_local, FILE, FILE);
        }
        else if (!remoteExists && localExists)
        {
            Debug.Log("[SaveGameManager:Load] Sending the device save to the cloud");
            _remote.WriteAllText(FILE, _local.ReadAllText(FILE));
        }
        else if (remoteExists && localExists)
        {
            string localJSON = _local.ReadAllText(FILE);
            string remoteJSON = _remote.ReadAllText(FILE);
            if (localJSON != remoteJSON)
            {
                if (_remote.GetFileDate(FILE) > _local.GetFileDate(FILE))
                {
                    Debug.Log("[SaveGameManager:Load] The cloud save is newer: asking");
                    PlayerStats localStats = PlayerStats.CreateTempPlayerStats(localJSON);
                    PlayerStats remoteStats = PlayerStats.CreateTempPlayerStats(remoteJSON);
                    conflictPanel.SetData(localStats.level, localStats.currencyMoney, localStats.currencyGold, remoteStats.level, remoteStats.currencyMoney, remoteStats.currencyGold);
                    conflictPanel.gameObject.SetActive(true);

                    _selection = Selection.None;
                    while (_selection == Selection.None)
                    {
                        yield return null;
                    }

                    if (_selection == Selection.Remote)
                    {
                        Debug.Log("[SaveGameManager:Load] Keeping the cloud save");
                        _remote.OverwriteFile(_local, FILE, FILE);
                    }
                    else
                    {
                        Debug.Log("[SaveGameManager:Load] Keeping the device save");
                        _remote.WriteAllText(FILE, localJSON);
                    }
                }
                else
                {
                    Debug.Log("[SaveGameManager:Load] The device save is newer: sending it to the cloud");
                    _remote.WriteAllText(FILE, localJSON);
                }
            }
        }
    }

    private IEnumerator HideSyncPanel()
    {
        yield return new WaitForSecondsRealtime(syncPanelHideDelay);
        syncPanel.gameObject.SetActive(false);
    }

    private void OnRemoteFileWritten(string filename, bool result)
    {
        Debug.Log("[SaveGameManager] Cloud save of " + filename + (result ? " done" : " failed"));
    }
}
