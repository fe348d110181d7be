/*
 * Shows how the equipped weapon's current DPS compares with the assigned stage. Setting stage or
 * enabling the object refreshes the DPS widget, a colored difficulty label and the recommended-DPS
 * line. Nothing is refreshed while no stage is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDPSStageRecommended : MonoBehaviour
{
	private StageData _stage;
	public StageData stage
	{
		get { return _stage; }
		set { _stage = value; UpdateInfo(); }
	}

	public UIDps uiDps;
	public Text textRecommendation;
	public Text textDifficulty;

	void OnEnable()
	{
		UpdateInfo();
	}
	
	private void UpdateInfo()
	{
		if (_stage != null)
		{
			WeaponData currentWeapon = (WeaponData)PlayerStats.instance.equippedWeapon.item;
			int weaponDPS = currentWeapon.GetCurrentDPS();
			// The stage chooses the difficulty band from the weapon DPS, and that band's color
			// tints both the widget background and the label.
			StageData.DPSDifficulty dpsDifficulty = stage.GetDPSDifficulty(weaponDPS);
			uiDps.dpsValue = weaponDPS;
			uiDps.SetColor(dpsDifficulty.color);
			textDifficulty.color = dpsDifficulty.color;
			textDifficulty.text = dpsDifficulty.localizedName;
			textRecommendation.text = SmartLocalization.LanguageManager.Instance.GetTextValue("DpsRecommended") + " " + stage.dpsRequired;
		}
	}
}
