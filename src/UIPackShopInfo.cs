/*
 * Form for one in-app pack. Setting packData, or enabling the form, rebuilds the header, price,
 * icon, limited-offer banner and one row per blueprint, plus gold and money rows. It listens for
 * purchase events only while enabled. A successful purchase of this pack records it, queues its
 * contents as pending rewards, saves, sends analytics, closes the form and opens the pending
 * rewards panel. Closing a last-chance offer swaps this form for the last-chance prompt.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class UIPackShopInfo : UIForm
{
    public Transform previewIconContainer;
    public Text textPackHeader;
    public Transform packRowsContainer;
    public UIPackShopRow packRowPrefab;
    public Sprite blueprintIcon;
    public UIFormButton buyButton;
    public UIFormButton morePacksButton;
    public Transform limitedTimeOfferRoot;
    public Text limitedTimeOfferLeftText;
    public UIPackShopLastChancePrompt lastChancePrompt;

    /// <summary>
    /// UpdateInfo does nothing while this is null.
    /// </summary>
    private IAPData _packData;

    public IAPData packData
    {
        get
        {
            return this._packData;
        }

        set
        {
            _packData = value;
            UpdateInfo();
        }
    }

    void OnEnable()
    {
        UpdateInfo();
        // Added on enable and removed on disable, so only a visible form reacts to purchases.
        EventManager.instance.onIAPPurchaseEvent.AddListener(OnIAPPurchaseEvent);
    }

    void OnDisable()
    {
        EventManager.instance.onIAPPurchaseEvent.RemoveListener(OnIAPPurchaseEvent);
    }

    /// <summary>
    /// Shows or hides the banner and sets its text either way. A positive time reads as days and
    /// hours, each followed by the first letter of the localized unit word; minutes are dropped, so
    /// under an hour shows zero of both. Zero or less shows the last-chance text.
    /// </summary>
    private void EnableLimitedTimeOffer(bool enable, TimeSpan timeLeft)
    {
        limitedTimeOfferRoot.gameObject.SetActive(enable);
        if (timeLeft.TotalSeconds > 0)
        {
            var templateText = SmartLocalization.LanguageManager.Instance.GetTextValue("TimeOfferLeft");
            // Substring(0, 1) needs a non-empty localized value.
            var days = SmartLocalization.LanguageManager.Instance.GetTextValue("TimeDays").Substring(0, 1);
            var hours = SmartLocalization.LanguageManager.Instance.GetTextValue("TimeHours").Substring(0, 1);
            limitedTimeOfferLeftText.text = string.Format(templateText, string.Format("{0}{1} {2}{3}", timeLeft.Days, days, timeLeft.Hours, hours));
        }
        else
        {
            limitedTimeOfferLeftText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("IAPLastChance");
        }
    }

    private void UpdateInfo()
    {
        if (this._packData != null)
        {
            this.textPackHeader.text = this.packData.GetLocalizedName();
            this.buyButton.SetButtonText(IAPManager.instance.GetProductLocalizedPrice(this.packData.ident));

            // The previous icon is destroyed before the new one is added.
            this.previewIconContainer.DestroyChildren();
            Transform icon = Instantiate(this._packData.iconPrefab);
            icon.SetParent(this.previewIconContainer, false);
            
            var menu = MenuManager.instance.GetCurrentMenu();
            // "More packs" is hidden when the current menu is already the Shop, or when the offer
            // is on its last chance.
            this.morePacksButton.gameObject.SetActive(menu!= MenuManager.Type.Shop && !_packData.IsLimitedTimeOfferLastChance());
            if(_packData.isLimitedTimeOffer)
            {
                EnableLimitedTimeOffer(true, _packData.GetRemainingLimitedOfferTime());
            }
            else
            {
                EnableLimitedTimeOffer(false, TimeSpan.Zero);   
            }
            // Rows are rebuilt in order: blueprints, then gold, then money.
            this.packRowsContainer.DestroyChildren();
            for (int i = 0; i < this.packData.pack.blueprints.Count; i++)
            {
                Blueprint blueprint = this.packData.pack.blueprints[i];

                UIPackShopRow row = Instantiate(this.packRowPrefab);
                row.blueprint = blueprint;
				row.transform.SetParent(this.packRowsContainer.transform, false);
            } 

            if (this.packData.pack.gold > 0)
            {
                Blueprint goldBlueprint = Blueprint.CreateCurrencyBlueprint(CurrencyData.Type.Gold, this.packData.pack.gold);

                UIPackShopRow row = Instantiate(this.packRowPrefab);
                row.blueprint = goldBlueprint;
                row.transform.SetParent(this.packRowsContainer.transform, false);
            }

            if (this.packData.pack.money > 0)
            {
                Blueprint moneyBlueprint = Blueprint.CreateCurrencyBlueprint(CurrencyData.Type.Money, this._packData.pack.money);

                UIPackShopRow row = Instantiate(this.packRowPrefab);
                row.blueprint = moneyBlueprint;
                row.transform.SetParent(this.packRowsContainer.transform, false);
            }
        }
    }

    /// <summary>
    /// On a last chance, this form is popped before the prompt is pushed, so the prompt takes its
    /// place; the prompt also gets this pack.
    /// </summary>
    public void OnCloseButtonClicked()
    {
        if (this.packData.IsLimitedTimeOfferLastChance())
        {
            lastChancePrompt.iap = this._packData;
            this.PopForm();
            lastChancePrompt.PushForm();
        }
        else
        {
            this.PopForm();
        }
    }

    public void OnBuyButtonClicked()
    {
        IAPManager.instance.BuyProductID(this.packData.ident);
    }

    public void OnShowMoreOffersButtonClicked()
    {
        PopForm();
        MenuManager.instance.Push(MenuManager.Type.Shop);
    }
    
    /// <summary>
    /// Failed purchases and other products are ignored; the ident must match exactly.
    /// </summary>
    public void OnIAPPurchaseEvent(IAPManager.IAPPurchase purchase)
    {
        if (purchase.success && purchase.ident.Equals(this.packData.ident))
        {
            PlayerStats.instance.purchasedIAPs.Add(this.packData.ident);

            for (int i = 0; i < this.packData.pack.blueprints.Count; i++)
            {
                Blueprint blueprint = this.packData.pack.blueprints[i];
                PlayerStats.instance.pendingRewards.Add(PlayerStats.PendingReward.CreateBlueprintReward(blueprint.playerItem.ident, blueprint.quantity));
            }

            if (this.packData.pack.gold > 0)
            {
                PlayerStats.instance.pendingRewards.Add(PlayerStats.PendingReward.CreateCurrencyReward(CurrencyData.Type.Gold, this.packData.pack.gold));
            }

            if (this.packData.pack.money > 0)
            {
                PlayerStats.instance.pendingRewards.Add(PlayerStats.PendingReward.CreateCurrencyReward(CurrencyData.Type.Money, this.packData.pack.money));
            }
            
            // Saved after queueing so the rewards are stored before the rewards panel opens.
            PlayerStats.instance.Save(true);

            VirtualCurrency virtualCurrency = new VirtualCurrency(packData.pack.money, packData.pack.gold, 0, packData.pack.blueprints);
            RealCurrency realCurrency = IAPManager.instance.GetDeltaDNACurrency(packData.ident);
            DeltaDNAManager.SendIAPPurchaseEvent(packData.ident, virtualCurrency, realCurrency);

            PopForm();
            
            UIPendingRewards.instance.gameObject.SetActive(true);
        }
    }
}
