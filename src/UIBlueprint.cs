/*
 * Keeps the card's state in five private fields and redraws every part of the card from them in
 * UpdateInfo. Each setter, SetSoldOut, ConvertToSecret, SetDiscoverPrice and OnEnable store their
 * value and then redraw; ShowScrapsForTutorial only turns on the scraps label. OnClick reveals the
 * card: it checks and spends the discover price through CurrencyManager, clears the secret state,
 * redraws the card, plays the sound and then raises onBlueprintDiscovered with the blueprint.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Blueprint card: an item blueprint or a currency amount. A secret card lies face down until the
/// player taps it; tapping discovers it, paying its discover price first when it has one.
/// </summary>
public class UIBlueprint : MonoBehaviour
{
    public Image cardImage;
    public Text nameText;
    public Text quantityText;
    public Transform secretRoot;
    public Transform soldOutRoot;
    public Transform priceRoot;
    public UICurrencyPrice uiPrice;
    public Transform discoverPriceRoot;
    public UICurrencyPrice uiDiscoverPrice;
    public Transform scrapsRoot;
    public Text scrapsText;
    public AudioClip audioClipDiscover;

    private Blueprint _blueprint;
    private CurrencyPrice _price;
    private CurrencyPrice _discoverPrice;
    private bool _isSecret;
    private bool _soldOut;

    public Blueprint blueprint
    {
        get { return _blueprint; }
        set
        {
            _blueprint = value;
            UpdateInfo();
        }
    }

    /// <summary>
    /// Reads 0 when no blueprint has been set.
    /// </summary>
    public int numBlueprints
    {
        get { return _blueprint != null ? _blueprint.quantity : 0; }
    }

    /// <summary>
    /// Price shown under the card; null shows none.
    /// </summary>
    public CurrencyPrice price
    {
        get { return _price; }
        set
        {
            _price = value;
            UpdateInfo();
        }
    }

    void OnEnable()
    {
        UpdateInfo();
    }

    public void SetSoldOut(bool soldOut)
    {
        _soldOut = soldOut;
        UpdateInfo();
    }

    /// <summary>
    /// Turns the card face down (true) or face up (false) without collecting it.
    /// </summary>
    public void ConvertToSecret(bool secret)
    {
        _isSecret = secret;
        UpdateInfo();
    }

    /// <summary>
    /// From now on a face-down card must be paid for before it is discovered.
    /// </summary>
    public void SetDiscoverPrice(CurrencyPrice discoverPrice)
    {
        _discoverPrice = discoverPrice;
        UpdateInfo();
    }

    public void ShowScrapsForTutorial(int scraps)
    {
        scrapsRoot.gameObject.SetActive(true);
        scrapsText.text = scraps.ToString();
    }

    public void OnClick()
    {
        // Face-up cards, and cards without a blueprint, ignore taps, so nothing is spent and no
        // event is raised.
        if (!_isSecret || _blueprint == null)
        {
            return;
        }

        if (_discoverPrice != null)
        {
            // When the player is short, the card stays face down with its price and nothing is
            // spent; listeners get the price.
            if (!CurrencyManager.instance.IsEnoughCurrencyAvailable(_discoverPrice.currency, _discoverPrice.quantity))
            {
                EventManager.instance.onNotEnoughCurrencyToDiscoverBlueprint.Invoke(_discoverPrice);
                return;
            }
            CurrencyManager.instance.SpendCurrency(_discoverPrice.currency, _discoverPrice.quantity);
        }

        _isSecret = false;
        // Cleared so that a card turned face down again with ConvertToSecret(true) is free, unless
        // SetDiscoverPrice is called again.
        _discoverPrice = null;
        UpdateInfo();

        if (audioClipDiscover != null)
        {
            AudioManager.instance.guiSource.PlayOneShot(audioClipDiscover);
        }
        // Raised after the redraw, so listeners see the card already face up.
        EventManager.instance.onBlueprintDiscovered.Invoke(_blueprint);
    }

    private void UpdateInfo()
    {
        secretRoot.gameObject.SetActive(_isSecret);
        soldOutRoot.gameObject.SetActive(_soldOut);
        // A sold-out card hides its price even when one is set; with a null price, uiPrice keeps
        // its last value behind the hidden root.
        priceRoot.gameObject.SetActive(_price != null && !_soldOut);
        if (_price != null)
        {
            uiPrice.price = _price;
        }
        // The discover price shows only while the card is face down.
        discoverPriceRoot.gameObject.SetActive(_isSecret && _discoverPrice != null);
        if (_discoverPrice != null)
        {
            uiDiscoverPrice.price = _discoverPrice;
        }

        // Without a blueprint, the image and texts keep whatever they showed before.
        if (_blueprint != null)
        {
            // A quantity of 3 shows "x3".
            quantityText.text = "x" + _blueprint.quantity;
            // Any type other than PlayerItem is drawn as a currency card.
            if (_blueprint.blueprintType == Blueprint.Type.PlayerItem)
            {
                RarityData rarity = InventoryData.instance.GetRarityByType(_blueprint.playerItem.rarity);
                cardImage.sprite = _blueprint.playerItem.cardSprite;
                cardImage.material = _blueprint.playerItem.cardMaterial;
                nameText.text = _blueprint.playerItem.GetLocalizedName();
                nameText.color = rarity.color;
            }
            else
            {
                CurrencyData currency = InventoryData.instance.GetCurrencyByType(_blueprint.currency);
                cardImage.sprite = currency.card;
                cardImage.material = null;
                nameText.text = currency.GetLocalizedName();
                nameText.color = currency.color;
            }
        }
    }
}
