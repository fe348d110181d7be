/*
 * Refreshes the rank label, icon and experience bar every frame from the current level's rank and
 * the next rank's requirement.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UILevelExperienceHeader : MonoBehaviour
{
	public Image rangeIcon;
	public Text text;
	public Slider expSlider;

	void Start()
	{
		UpdateInfo();
	}


	void Update()
	{
		UpdateInfo();
	}

	void UpdateInfo()
	{
		int level = PlayerStats.instance.level;
		RangeData range = InventoryData.instance.GetRangeByLevel(level);
		RangeData nextRange = InventoryData.instance.GetRangeByLevel(level + 1);

		text.text = LanguageManager.Instance.GetTextValue("RangeLevel") + " " + range.level;
		rangeIcon.sprite = range.icon;
		rangeIcon.preserveAspect = true;

		if (nextRange != null) {
			// The value is current experience over the next rank's requirement, so 300 of 1200
			// gives 0.25; without a next rank the bar is empty.
			expSlider.value = (float)CurrencyManager.instance.GetCurrency (CurrencyData.Type.Experience) / (float)nextRange.experience;
		} else {
			expSlider.value = 0.0f;
		}
	}
}
