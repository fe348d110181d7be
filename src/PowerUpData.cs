using UnityEngine;
using SmartLocalization;

/// <summary>
/// A power-up offered in the shop before a stage, bought for price; it gives the player's body
/// the power-up of its type.
/// </summary>
[CreateAssetMenu(fileName = "PowerUp", menuName = "Data/PowerUp", order = 1)]
public class PowerUpData : ScriptableObject
{
    public string keyName;
    public string keyDescription;
    public Sprite icon;
    public MamboBody.MamboBodyPowerUpType type;
    public CurrencyPrice price = new CurrencyPrice();

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue(keyName);
    }

    public string GetLocalizedDescription()
    {
        return LanguageManager.Instance.GetTextValue(keyDescription);
    }
}
