using System.Collections;
using UnityEngine;

/// <summary>
/// The first scene's object: when the game opens it loads the player's profile (PlayerStats
/// through SaveGameManager), saves it back so a new profile is kept from the start, and then
/// opens the Menu scene.
/// </summary>
public class Startup : MonoBehaviour
{
	void Start()
	{
		StartCoroutine(LoadProfile());
	}

	private IEnumerator LoadProfile()
	{
		PlayerStats.instance.Load();

		// With the cloud the profile may come several frames later (or after the player chooses
		// between two saves).
		while (!PlayerStats.instance.isInitialized)
		{
			yield return null;
		}

		PlayerStats.instance.Save();

		Loading.LoadNextScene("Menu");
	}
}
