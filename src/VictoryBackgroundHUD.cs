/*
 * Freezes the scene behind the victory screen by shutting down the game camera and halting terrain
 * and water updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class VictoryBackgroundHUD : MonoBehaviour
{
	private void Start()
	{
		GameCamera.instance.Shutdown();

		Terrain2D terrain = Terrain2D.GetTerrain2D();
		terrain.isUpdateEnabled = false;

		Water2D water = Water2D.GetWater2D();
		water.isUpdateEnabled = false;
	}
}
