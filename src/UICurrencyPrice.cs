/*
 * Shows a CurrencyPrice as a number and an icon in the currency's color. Setting price or enabling
 * refreshes the view. A null price or unknown currency leaves the previous view, and a zero
 * quantity shows the localized free label instead of 0.
 */
using SmartLocalization;
using UnityEngine.UI;    

public class UICurrencyPrice : UnityEngine.MonoBehaviour
{
    public Text quantityText;
    public Image icon;

    CurrencyPrice _price;

    public CurrencyPrice price
    {
        get { return _price; }
        set
        {
            _price = value;
            UpdatePrice();
        }
    }

    void OnEnable()
    {
        UpdatePrice();
    }

    void UpdatePrice()
    {
        if (_price != null)
        {
            CurrencyData currency = InventoryData.instance.GetCurrencyByType(price.currency);

            if (currency != null)
            {
                if (price.quantity == 0)
                {
                    quantityText.text = LanguageManager.Instance.GetTextValue("PriceFree");         
                }
                else
                {
                    quantityText.text = price.quantity.ToString();                
                }
                
                quantityText.color = currency.color;

                icon.sprite = currency.icon;
                icon.SetNativeSize();
            }
        }
    }
}
