/*
 * Asset for one currency type, holding its localized name, icons, display color and gold
 * conversion factor, plus CurrencyPrice, a serializable currency-and-amount pair used for costs. A
 * price can be turned into an analytics VirtualCurrency, with the amount placed in the money, gold
 * or scrap slot.
 */
using UnityEngine;
using SmartLocalization;

[CreateAssetMenu(fileName = "Currency", menuName = "Data/Currency", order = 1)]
public class CurrencyData : ScriptableObject
{
    public enum Type
    {
        Money = 10,
        Gold = 20,
        Energy = 30,
        Experience = 40,
        Scrap = 50
    }

    public string ident;
    public Type type;
    public string keyName;
    
    public Sprite icon;
    public Sprite card;

    public int goldConversion = 1;

    public Color color;

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue(keyName);
    }

    public string GetTaggedLocalizedName(int quantity)
    {
        // Quantity 25 gives "25 " followed by the localized name, all wrapped in this asset's
        // color tag.
        return ColorConverter.TagStringWithColor(quantity.ToString() + " " + GetLocalizedName(), color);
    }
}

[System.Serializable]
public class CurrencyPrice
{
    public CurrencyData.Type currency;
    public int quantity;

    public CurrencyPrice()
    {
        currency = CurrencyData.Type.Money;
        quantity = 0;
    }

    public CurrencyPrice(CurrencyData.Type currency, int quantity)
    {
        this.currency = currency;
        this.quantity = quantity;
    }

    public VirtualCurrency GetDeltaDNAVirtualCurrency()
    {
        switch (currency)
        {
            case CurrencyData.Type.Money: return new VirtualCurrency(quantity, 0, 0, null);
            case CurrencyData.Type.Gold: return new VirtualCurrency(0, quantity, 0, null);
            case CurrencyData.Type.Scrap: return new VirtualCurrency(0, 0, quantity, null);
            // Energy and Experience have no slot in VirtualCurrency, so they map to an all-zero
            // amount.
            default: return new VirtualCurrency(0, 0, 0, null);
        }
    }
}
