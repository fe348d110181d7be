/*
 * Special event tile: Start spawns the event preview and unlocks the tile once the player level
 * reaches the event's required level. Clicking broadcasts the event data.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class UISpecialEventButton : MonoBehaviour
{
	public SpecialEventData data;

	public Transform previewContainer;
	public Text textEventName;
	public Transform headerRoot;

	public CanvasGroup canvasGroup;
	public Button button;

	public Transform lockedRoot;
	public Text textLocked;


	void Start()
	{
		if (data != null)
		{
			Transform item = GameObject.Instantiate(data.preview);
			item.SetParent(previewContainer, false);

			textEventName.text = data.GetLocalizedName();
			// Level 4 against a requirement of 5 stays locked: the button is disabled, the header
			// hidden, the lock text shown and the tile faded to 0.25.
			bool unlocked = (PlayerStats.instance.level >= data.playerLevelToUnlock);
			button.interactable = unlocked;

			headerRoot.gameObject.SetActive(unlocked);
			lockedRoot.gameObject.SetActive(!unlocked);
			textLocked.text = string.Format(LanguageManager.Instance.GetTextValue("EventLocked"), data.playerLevelToUnlock);

			canvasGroup.alpha = unlocked ? 1.0f : 0.25f;
		}
	}

	public void OnClick()
	{
		EventManager.instance.onSpecialEventSelected.Invoke(data);
	}
}
