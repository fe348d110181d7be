using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading canvas shown over a scene change. It outlives the old scene, loads the new one and
/// then removes itself. A profile not loaded (cleared by the developer tools) is loaded first, so
/// the new scene reads a new one.
/// </summary>
public class CanvasLoading : MonoBehaviour
{
	private string _sceneName;

	public void LoadScene(string sceneName)
	{
		_sceneName = sceneName;
		DontDestroyOnLoad(gameObject);
		StartCoroutine(LoadSceneCoroutine());
	}

	private IEnumerator LoadSceneCoroutine()
	{
		if (!PlayerStats.instance.isInitialized)
		{
			PlayerStats.instance.Load();
			while (!PlayerStats.instance.isInitialized)
			{
				yield return null;
			}
		}

		// One frame with the canvas up before the old scene goes.
		yield return null;

		SceneManager.LoadScene(_sceneName);

		// The new scene's objects start on the next frame; the canvas stays over them until then.
		yield return null;

		Destroy(gameObject);
	}
}
