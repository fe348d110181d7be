using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs. Every setting is on until the player turns it off.
/// </summary>
public static class PlayerPrefsHelper
{
	public enum PrefType
	{
		Music = 10,
		Sound = 20,
		Vibration = 30,
		LocalNotification = 40
	}

	public static bool GetBool(PrefType pref)
	{
		return PlayerPrefs.GetInt(GetKey(pref), 1) != 0;
	}

	public static void SetBool(PrefType pref, bool value)
	{
		PlayerPrefs.SetInt(GetKey(pref), value ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Applies the settings that act at once: music and sound mute their audio sources. Vibration
	/// is read where the device vibrates.
	/// </summary>
	public static void UsePrefs()
	{
		AudioManager audioManager = AudioManager.instance;
		if (audioManager != null)
		{
			audioManager.musicSource.mute = !GetBool(PrefType.Music);
			bool soundMuted = !GetBool(PrefType.Sound);
			audioManager.guiSource.mute = soundMuted;
			audioManager.gameSource.mute = soundMuted;
		}
	}

	public static bool IsDevelopmentBuild()
	{
		return Debug.isDebugBuild;
	}

	private static string GetKey(PrefType pref)
	{
		return "Pref" + pref.ToString();
	}
}
