/*
 * A detail form for one black-market blueprint bundle: each enable refills the card, header, stats
 * and buy button from blackMarketBlueprint. DidBuyItem applies a purchase: it adds the blueprints,
 * marks the entry sold, saves, reports, closes the form and reopens pending rewards.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBlueprintShopItemPanel : UIForm
{
    public UIBlueprint uiBlueprint;
    public UIItemHeader header;
    public UIItemStats stats;
    public UIFormButton buyButton;
    public Image imageIconBlueprint;
    public Text textBlueprintDescription;
    public Text textBlueprintsLeft;

    [HideInInspector]
    public PlayerStats.BlackMarketBlueprint blackMarketBlueprint;

    private PlayerItemData _item;

    void OnEnable()
    {
        UpdateInfo();
    }

    void UpdateInfo()
    {
        if (blackMarketBlueprint != null)
        {
            _item = InventoryData.instance.GetItemByIdent(blackMarketBlueprint.itemIdent);
            if (_item != null)
            {
                PlayerStats.PlayerItemProgress progress = _item.GetProgress();
                RarityData rarityData = InventoryData.instance.GetRarityByType(_item.rarity);

                CurrencyPrice price = GetPrice();

                uiBlueprint.blueprint = Blueprint.CreatePlayerItemBlueprint(_item, blackMarketBlueprint.numBlueprints);
                uiBlueprint.SetSoldOut(blackMarketBlueprint.sold);
                header.item = _item;
                stats.item = _item;
                buyButton.SetPrice(price);

                // Buying is offered only for an unsold entry whose item is still locked or below
                // max level; otherwise the price-related widgets are hidden.
                bool buyButtonActive = !blackMarketBlueprint.sold && (progress.locked || progress.level < _item.maxLevel);

                if (buyButtonActive)
                {
                    buyButton.gameObject.SetActive(true);
                    imageIconBlueprint.gameObject.SetActive(true);
                    textBlueprintDescription.gameObject.SetActive(true);

					string localizedName = _item.GetLocalizedNameTaggedWithRarityColor();
					
					imageIconBlueprint.material = rarityData.saturationMaterial;
					textBlueprintDescription.text = string.Format(LanguageManager.Instance.GetTextValue("IAPPackRowBlueprints"), uiBlueprint.blueprint.quantity, localizedName);
                }
                else
                {
                    buyButton.gameObject.SetActive(false);
                    imageIconBlueprint.gameObject.SetActive(false);
                    textBlueprintDescription.gameObject.SetActive(false);
                }

                // Blueprints still missing for the next unlock or upgrade, for example 10 required
                // with 4 collected gives 6. The line is shown only when the buy button is active
                // and the result is positive.
                int blueprintsLeft = progress.GetUpgradeBlueprintsRequired() - progress.blueprintsCollected;
                if (buyButtonActive && blueprintsLeft > 0)
                {
                    textBlueprintsLeft.gameObject.SetActive(true);

                    string numLeft = blueprintsLeft.ToString();
                    string localizedKey = progress.locked ? "BlueprintsLeftToUnlock" : "BlueprintsLeftToUpgrade";
                    
                    textBlueprintsLeft.text = string.Format(LanguageManager.Instance.GetTextValue(localizedKey), numLeft);
                }
                else
                {
                    textBlueprintsLeft.gameObject.SetActive(false);
                }
            }
        }
    }

    CurrencyPrice GetPrice()
    {
        if (_item != null)
        {
            return new CurrencyPrice(_item.blackMarketPrice.currency, _item.blackMarketPrice.quantity * blackMarketBlueprint.numBlueprints);
        }
        // Without a resolved item, a default CurrencyPrice is returned.
        return new CurrencyPrice();
    }

    /// <summary>
    /// Expects UpdateInfo to have set _item; DidBuyItem adds blueprints and marks sold here, and
    /// saves before the event and the form pop.
    /// </summary>
    public void DidBuyItem()
    {
        PlayerStats.PlayerItemProgress progress = _item.GetProgress();
        progress.AddBlueprints(uiBlueprint.numBlueprints);

        blackMarketBlueprint.sold = true;

        PlayerStats.instance.Save(true);

        DeltaDNAManager.SendBlackMarketBlueprintPurchaseEvent(uiBlueprint.blueprint, GetPrice().GetDeltaDNAVirtualCurrency());

        EventManager.instance.onBlackMarketBlueprintBoughtEvent.Invoke(blackMarketBlueprint);

        PopForm();

        // Re-enabling UIPendingRewards lets it react to the newly added blueprints.
        UIPendingRewards.instance.gameObject.SetActive(true);
    }
}
