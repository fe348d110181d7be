/*
 * Displays a DPS value, either taken from a weapon or set as a plain number, with an optional
 * next-upgrade figure. When useCurrentDPS is set, it follows the equipped weapon. It refreshes on
 * weapon equip and upgrade events while enabled, and whenever weapon or dpsValue is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDps : MonoBehaviour 
{
	/// <summary>
	/// Shared palette for the background. Each value is parsed from an RGBA hex string when the
	/// class is first used.
	/// </summary>
	public static Color idleColor = ColorConverter.HexToColor("6F96B6FF");
	public static Color recommendedColor = ColorConverter.HexToColor("FFCC00FF");
	public static Color requiredColor = ColorConverter.HexToColor("CE0000FF");

	public Image backgroundImage;
	public Text headerText;
	public Text valueText;
	public Text upgradeText;
	public bool useCurrentDPS;
	public bool showUpgradeDPS;

	private WeaponData _weapon;
	public WeaponData weapon
	{
		get { return _weapon; }
		set { _weapon = value;  UpdateInfo();}
	}
	private int _dpsValue;
	public int dpsValue
	{
		get { return _dpsValue; }
		set { _dpsValue = value; UpdateInfo();}
	}

	void OnEnable()
	{
		EventManager.instance.onItemEquipped.AddListener(OnItemEquipped);
		EventManager.instance.onItemUpgraded.AddListener(OnItemUpgraded);
		UpdateInfo();
	}

	void OnDisable()
	{
		EventManager.instance.onItemEquipped.RemoveListener(OnItemEquipped);
		EventManager.instance.onItemUpgraded.RemoveListener(OnItemUpgraded);
	}

	private void OnItemEquipped(PlayerItemData item)
	{
		if (useCurrentDPS)
		{
			if (item.GetItemType() == PlayerItemData.Type.Weapon)
			{
				_weapon = (WeaponData)item;
				UpdateInfo();
			}
		}
	}

	private void OnItemUpgraded(PlayerItemData item)
	{
		if (_weapon == item)
		{
			UpdateInfo();
		}
	}

	private void UpdateInfo()
	{
		if (useCurrentDPS)
		{
			// With useCurrentDPS set, any weapon assigned from outside is replaced by the equipped
			// weapon on every refresh.
			_weapon = (WeaponData)PlayerStats.instance.equippedWeapon.item;
		}

		// A weapon takes priority over dpsValue. The plain number is shown only when there is no
		// weapon and the value is positive. Otherwise valueText keeps its previous contents.
		if (_weapon != null)
		{
			int nextDPS = _weapon.GetNextDPS();
			valueText.text = _weapon.GetCurrentDPS().ToString();
			upgradeText.text = string.Format("{0}", nextDPS);
		}
		else if (dpsValue > 0)
		{
			valueText.text = dpsValue.ToString();
		}

		upgradeText.gameObject.SetActive(showUpgradeDPS);
	}

	public void SetColor(Color color)
	{
		backgroundImage.color = color;
	}
}
