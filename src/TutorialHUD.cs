/*
 * Base tutorial overlay: when the tutorial finish event fires, it starts the game through
 * GameManager and destroys its own object.
 */
using UnityEngine;

public class TutorialHUD : MonoBehaviour
{
	private void OnEnable()
	{
		EventManager.instance.onTutorialFinish.AddListener(OnTutorialFinish);
	}

	private void OnDisable()
	{
		EventManager.instance.onTutorialFinish.RemoveListener(OnTutorialFinish);
	}

	private void OnTutorialFinish()
	{
		GameManager.instance.StartGame();

		//Destroy tutorial hud
		Destroy(gameObject);
	}
}
