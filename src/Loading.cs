using UnityEngine;

/// <summary>
/// Scene changes go through here: the loading canvas is put up and it loads the scene.
/// </summary>
public static class Loading
{
	public static void LoadNextScene(string sceneName)
	{
		CanvasLoading canvasLoading = Object.Instantiate(InventoryData.instance.canvasLoadingPrefab);
		canvasLoading.LoadScene(sceneName);
	}
}
