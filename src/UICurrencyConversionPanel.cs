/*
 * Offer to convert one currency into another when the player lacks the target. OnEnable fills the
 * title and description from localized templates and shows the source amount as the button price.
 * Accepting trades if enough source currency is available and otherwise opens the shop popup.
 * Every exit hides the panel and raises onCurrencyConversionPanelClosedEvent, with true only after
 * a trade.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UICurrencyConversionPanel : MonoBehaviour
{
    public Text title;
    public Text description;
    public CurrencyData.Type currencyFromType;
    public int currencyFromQuantity;
    public CurrencyData.Type currencyToType;
    public int currencyToQuantity;
    public UIFormButton buttonCurrency;
    public UIShopPopup shopPopup;

    void OnEnable()
    {
        CurrencyData currencyFrom = InventoryData.instance.GetCurrencyByType(currencyFromType);
        CurrencyData currencyTo = InventoryData.instance.GetCurrencyByType(currencyToType);

        title.text = string.Format(LanguageManager.Instance.GetTextValue("CurrencyNotEnoughTitle"), currencyTo.GetLocalizedName());
        description.text = string.Format(LanguageManager.Instance.GetTextValue("CurrencyNotEnoughConversion"), currencyFrom.GetTaggedLocalizedName(currencyFromQuantity));

        CurrencyPrice price = new CurrencyPrice();
        price.currency = currencyFromType;
        price.quantity = currencyFromQuantity;
        buttonCurrency.SetPrice(price);
    }

    public void OnCloseButtonClick()
    {
        gameObject.SetActive(false);
        EventManager.instance.onCurrencyConversionPanelClosedEvent.Invoke(false);
    }

    public void OnAcceptButtonClick()
    {
        if (CurrencyManager.instance.IsEnoughCurrencyAvailable(currencyFromType, currencyFromQuantity))
        {
            CurrencyManager.instance.TradeCurrency(currencyToType, currencyFromQuantity);
            // Hidden before the event fires, so listeners see the panel already closed.
            gameObject.SetActive(false);
            EventManager.instance.onCurrencyConversionPanelClosedEvent.Invoke(true);

            AudioManager.instance.guiSource.PlayOneShot(AudioManager.instance.audioClipUIButtonBuy);
        }
        else
        {
            // Not enough source currency: open the shop and report no conversion.
            shopPopup.gameObject.SetActive(true);
            gameObject.SetActive(false);
            EventManager.instance.onCurrencyConversionPanelClosedEvent.Invoke(false);

            AudioManager.instance.guiSource.PlayOneShot(AudioManager.instance.audioClipUIButtonOpen);
        }
    }
}
