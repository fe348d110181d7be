/*
 * Fills in and shows a header panel at game start, at victory and at failure. Each handler sets
 * the localized title, the description and the icon, chooses which audio object is active and then
 * activates the container, which this component never deactivates. Listeners exist only while the
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageHeaderHUD : MonoBehaviour
{
	public Transform container;
	public Text textTitle;
	public Text textDescription;
	public Image icon;

	public Sprite victorySprite;
	public Sprite failSprite;

	public Transform audioGameStart;
	public Transform audioGameComplete;

	//---
	//Mono Behaviour
	//---

	private void OnEnable()
	{
		EventManager.instance.onGameStart.AddListener(OnGameStart);
		EventManager.instance.onGameVictory.AddListener(OnGameVictory);
		EventManager.instance.onGameFail.AddListener(OnGameFail);
	}

	private void OnDisable()
	{
		EventManager.instance.onGameStart.RemoveListener(OnGameStart);
		EventManager.instance.onGameVictory.RemoveListener(OnGameVictory);
		EventManager.instance.onGameFail.RemoveListener(OnGameFail);
	}

	//---
	//Events
	//---

	private void OnGameStart()
	{
		StageData stageData = GameManager.instance.stage;
		Mission mainMission = GameManager.instance.mainMission;

		textTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Mission");
		textDescription.text = mainMission.GetBaseString();
		// The icon comes from the stage's main mission data, while the description comes from
		// GameManager's mainMission.
		icon.sprite = stageData.GetMainMission().data.icon;

		// Only the start audio object is active at start, only the complete one at victory, and
		// failure turns both off. The other object is set inactive each time so that one left on
		// from an earlier event does not stay on.
		audioGameStart.gameObject.SetActive(true);
		audioGameComplete.gameObject.SetActive(false);

		container.gameObject.SetActive(true);
	}

	private void OnGameVictory()
	{
		textTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Mission");
		textDescription.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MissionComplete");
		icon.sprite = victorySprite;

		audioGameStart.gameObject.SetActive(false);
		audioGameComplete.gameObject.SetActive(true);

		container.gameObject.SetActive(true);
	}

	private void OnGameFail()
	{
		textTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Mission");
		textDescription.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MissionFail");
		icon.sprite = failSprite;

		audioGameStart.gameObject.SetActive(false);
		audioGameComplete.gameObject.SetActive(false);

		container.gameObject.SetActive(true);
	}
}
