/*
 * One line in a pack's contents. Item blueprints show a generic blueprint sprite with the rarity's
 * saturation material and a singular or plural text, and the row opens blueprint help when
 * clicked. Currency blueprints show the currency icon and the tagged amount, and the row is not
 * interactable. UpdateInfo runs in Start, so blueprint must be set before then or UpdateInfo
 * called again.
 */
using UnityEngine;
using UnityEngine.UI;

using SmartLocalization;

public class UIPackShopRow : MonoBehaviour
{
    /// <summary>
    /// Set from code after instantiation, never in the inspector.
    /// </summary>
    [HideInInspector]
    public Blueprint blueprint;
    public Sprite blueprintItemSprite;
    public Button button;
    public Image rowIcon;
    public Text rowDescription;
    public Button rowButton;

    void Start()
    {
        UpdateInfo();
    }

    /// <summary>
    /// Makes the normal tint fully transparent, so the button shows a colour only in its other
    /// states.
    /// </summary>
    public void DisableNormalBackgroundColor()
    {
        var colors = rowButton.colors;
        colors.normalColor = new Color(0, 0, 0, 0);
        rowButton.colors = colors;
    }

    public void UpdateInfo()
    {
        if (blueprint != null)
        {
            if (blueprint.blueprintType == Blueprint.Type.PlayerItem)
            {
                RarityData rarity = InventoryData.instance.GetRarityByType(blueprint.playerItem.rarity);

                this.rowIcon.sprite = this.blueprintItemSprite;
                this.rowIcon.material = rarity.saturationMaterial;

                // A quantity of 1 uses the singular template with the name; others use the plural
                // template with the quantity first and then the name.
                if (blueprint.quantity == 1)
                {
                    this.rowDescription.text = string.Format(LanguageManager.Instance.GetTextValue("IAPPackRowBlueprint"), this.blueprint.playerItem.GetLocalizedNameTaggedWithRarityColor());
                }
                else
                {
                    this.rowDescription.text = string.Format(LanguageManager.Instance.GetTextValue("IAPPackRowBlueprints"), this.blueprint.quantity, this.blueprint.playerItem.GetLocalizedNameTaggedWithRarityColor());
                }

                this.rowButton.interactable = true;
            }
            else
            {
                CurrencyData currency = InventoryData.instance.GetCurrencyByType(this.blueprint.currency);

                this.rowIcon.sprite = currency.icon;
                this.rowIcon.material = null;
                this.rowDescription.text = currency.GetTaggedLocalizedName(this.blueprint.quantity);

                this.rowButton.interactable = false;
            }
        }
    }

    /// <summary>
    /// Only item blueprints open help, anchored to the row icon.
    /// </summary>
    public void OnButtonClicked()
    {
        if (this.blueprint.blueprintType == Blueprint.Type.PlayerItem)
        {
            UIItemBlueprintHelp.ShowItemBlueprintHelp(blueprint, this.rowIcon.rectTransform);
        }
    }
}
