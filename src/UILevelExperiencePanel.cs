/*
 * Shows the player's current rank and progress toward the next each time the form is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelExperiencePanel : UIForm
{
	public Image rangeImage;
	public Text rangeLevelText;
	public Text rangeNameText;
	public Text rangeNextText;
	public Slider rangeSlider;
	public Button buttonClose;

	void OnEnable()
	{
		UpdateInfo();
	}

	void UpdateInfo()
	{
		RangeData range = InventoryData.instance.GetRangeByLevel(PlayerStats.instance.level);
		// Nothing is updated when no rank matches the player's level.
		if (range != null)
		{
			rangeImage.sprite = range.icon;
			rangeLevelText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("RangeLevel") + " " + range.level;
			rangeNameText.text = range.GetLocalizedName();

			RangeData nextRange = InventoryData.instance.GetRangeByLevel(PlayerStats.instance.level + 1);
			// With a next rank, the text shows current/required experience and the slider shows
			// their ratio, so 450/900 gives 0.5. At the last rank the text says so and the slider
			// is hidden.
			if (nextRange != null)
			{
				rangeNextText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("RangeExpForNext") + ": " + PlayerStats.instance.currencyExperience + "/" + nextRange.experience;
				rangeSlider.value = (float)PlayerStats.instance.currencyExperience / (float)nextRange.experience;
			}
			else
			{
				rangeNextText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("RangeNoMore");
				rangeSlider.gameObject.SetActive(false);
			}
		}
	}
}
