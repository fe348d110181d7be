using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// PowerUp HUD (inside PowerUpShop)
/// </summary>
public class PowerUpShopItem : MonoBehaviour, ICurrencySpender
{
	//---
	//Attributes
	//---
	/// <summary>
	/// Image the powerUp is showing
	/// </summary>
	public Image itemImage;

	/// <summary>
	/// Disabled after a successful purchase so the item can be bought only once per shop instance.
	/// </summary>
	public Button button;

	/// <summary>
	/// Name of the item
	/// </summary>
	public Text itemName;

	/// <summary>
	/// Description of the item
	/// </summary>
	public Text itemDescription;

	/// <summary>
	/// Price of the item
	/// </summary>
	public UICurrencyPrice itemPrice;

	//---
	//Builtins
	//---
	void OnEnable()
	{
		// Runs before data is set on a fresh instance; UpdateInfo ignores the null data then.
		UpdateInfo();
	}

	//---
	//Events
	//---
	public void OnClick()
	{
		// The result arrives asynchronously via DidSpend.
		CurrencyManager.instance.SpendCurrency(this, _data.price);
	}

	//---
	//Callback
	//---
	public void DidSpend(bool success)
	{
		if (success)
		{
			Mambo.GetPlayer().body.AddPowerUp(_data.type);
			button.enabled = false;
		}
	}

	//---
	//Setters/Getters
	//---
	private PowerUpData _data;

	/// <summary>
	/// Powerup data setter/getter
	/// </summary>
	public PowerUpData data
	{
		// Setting data refreshes the labels immediately, so assignment order after Instantiate
		// does not matter.
		set
		{
			_data = value;
			UpdateInfo();
		}

		get
		{
			return _data;
		}
	}

	private void UpdateInfo()
	{
		if (_data != null)
		{
			itemName.text = _data.GetLocalizedName();
			itemDescription.text = _data.GetLocalizedDescription();
			itemImage.sprite = _data.icon;
			itemPrice.price = _data.price;
		}
	}
}
