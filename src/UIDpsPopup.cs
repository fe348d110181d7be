/*
 * Popup that rates the equipped weapon's DPS against a stage when it opens. From there the player
 * can start the stage or go to the weapon armory to upgrade. The stage must be assigned before the
 * popup is enabled, or the display and the play button are left unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDpsPopup : UIForm
{
	public UIDps dps;

	public Text dpsDifficultyText;
	public Text dpsRecommendedText;
	public StageData stage;
	public Button buttonUpgrade;
	public UIButtonPlay buttonPlay;

	void OnEnable()
	{
		if (stage != null)
		{
			WeaponData currentWeapon = (WeaponData)PlayerStats.instance.equippedWeapon.item;
			int weaponDPS = currentWeapon.GetCurrentDPS();
			StageData.DPSDifficulty dpsDifficulty = stage.GetDPSDifficulty(weaponDPS);
			dps.dpsValue = weaponDPS;
			dps.SetColor(dpsDifficulty.color);
			dpsDifficultyText.color = dpsDifficulty.color;
			dpsDifficultyText.text = dpsDifficulty.localizedName;
			dpsRecommendedText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("DpsRecommended") + " " + stage.dpsRequired;
			buttonPlay.stage = stage;
		}
	}

	public void OnButtonPlayClick()
	{
		// The stage is passed to the Game scene through this static field before the scene loads.
		GameManager.loadingStage = stage;
		Loading.LoadNextScene("Game");
	}

	public void OnUpgradeButtonClick()
	{
		// The flag is set before this form is popped and the armory is pushed, so the armory can
		// tell it was opened from this popup.
		UIArmory.comesFromDpsPopup = true;
		PopForm();
		MenuManager.instance.Push(MenuManager.Type.ArmoryWeapon);
	}
}
