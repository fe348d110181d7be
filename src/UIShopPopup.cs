/*
 * Not-enough-currency popup: Start puts the configured currency's localized name into the title
 * and adds a shop prompt. Accepting hides the popup and pushes the Shop menu, while closing only
 * hides it.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class UIShopPopup : MonoBehaviour
{
	public CurrencyData.Type currencyType;

	public Text title;
	public Text description;


	void Start ()
	{
		CurrencyData currency = InventoryData.instance.GetCurrencyByType(currencyType);
		title.text = string.Format(LanguageManager.Instance.GetTextValue("CurrencyNotEnoughTitle"), currency.GetLocalizedName());

		description.text = LanguageManager.Instance.GetTextValue("AskGoShop");
	}

	public void OnCloseButtonClick()
	{
		gameObject.SetActive(false);
	}

	public void OnAcceptButtonClick()
	{
		gameObject.SetActive(false);

		MenuManager.instance.Push(MenuManager.Type.Shop);
	}

}
