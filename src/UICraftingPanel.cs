/*
 * Crafting form for one blueprint. Assigning blueprint refreshes the view: a description and a
 * scrap price equal to the item's scrap price times the quantity. The buy button is enabled only
 * when the player holds that much scrap. OnBlueprintsCrafted queues a blueprint pending reward,
 * saves, locks the panel, and one second later pops the form and opens the pending rewards screen.
 * Disabling cancels that delayed close.
 */
using System.Collections;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UICraftingPanel : UIForm
{
    Blueprint _blueprint;

    public UIBlueprint uiBlueprint;
    public UIFormButton buttonBuy;
    public Image imageIconBlueprint;
    public Text textBlueprintDescription;
    public CanvasGroup canvasGroup;

    public Blueprint blueprint
    {
        get { return _blueprint; }
        set
        {
            _blueprint = value;
            UpdatePanel();
        }
    }

    void OnEnable()
    {
        canvasGroup.interactable = true;
        UpdatePanel();
    }

    void OnDisable()
    {
        // Started and stopped by name, so this stops the CloseDelayed already running.
        StopCoroutine("CloseDelayed");
    }

    /// <summary>
    /// A null blueprint leaves the panel as it was. Example: scrapPrice 20 and quantity 3 give a
    /// price of 60. With 60 scrap the button is enabled and featured; with 59 it is disabled and
    /// plain.
    /// </summary>
    void UpdatePanel()
    {
        if (_blueprint != null)
        {
            uiBlueprint.blueprint = _blueprint;

            RarityData rarity = InventoryData.instance.GetRarityByType(_blueprint.playerItem.rarity);
            string rarityTaggedString = blueprint.playerItem.GetLocalizedNameTaggedWithRarityColor();

            imageIconBlueprint.material = rarity.saturationMaterial;
            textBlueprintDescription.text = string.Format(LanguageManager.Instance.GetTextValue("IAPPackRowBlueprints"), blueprint.quantity, rarityTaggedString);

            CurrencyPrice price = new CurrencyPrice(CurrencyData.Type.Scrap, _blueprint.playerItem.scrapPrice * blueprint.quantity);
            buttonBuy.SetPrice(price);

            bool enoughCoins = price.quantity <= CurrencyManager.instance.GetCurrency(CurrencyData.Type.Scrap);
            buttonBuy.button.interactable = enoughCoins;
            buttonBuy.type = enoughCoins ? UIFormButton.ButtonType.TextAndPriceVerticalFeatured : UIFormButton.ButtonType.TextAndPriceVertical;
        }
    }

    public void OnBlueprintsCrafted()
    {
        PlayerStats.instance.pendingRewards.Add(PlayerStats.PendingReward.CreateBlueprintReward(blueprint.playerItem.ident, blueprint.quantity));
        PlayerStats.instance.Save(true);

        // Locked so the panel cannot be used again while the close is pending; OnEnable unlocks
        // it.
        canvasGroup.interactable = false;
        StartCoroutine("CloseDelayed");
    }

    IEnumerator CloseDelayed()
    {
        yield return new WaitForSeconds(1);

        PopForm();
        UIPendingRewards.instance.gameObject.SetActive(true);
    }
}
