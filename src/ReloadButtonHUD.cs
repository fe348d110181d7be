/*
 * Forwards the reload button press to EventManager's onReloadButtonClick event so its listeners
 * can act on it.
 */
using UnityEngine;

public class ReloadButtonHUD : MonoBehaviour
{
	//---
	//EVENTS
	//---
	public void OnClick()
	{
		EventManager.instance.onReloadButtonClick.Invoke();
	}
}
