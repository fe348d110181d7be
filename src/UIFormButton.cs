/*
 * Configurable button that shows one of five layouts from its type and styles featured variants.
 * Price layouts spend currency on click: the purchase goes ahead only when a price is set and
 * spendCallback has listeners assigned in the inspector. A successful spend invokes spendCallback
 * and plays the buy sound, and a refused spend plays the open sound.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UIFormButton : MonoBehaviour, ICurrencySpender
{
	/// <summary>
	/// Plain and featured variants share a layout and are paired in the switch in Start. Featured
	/// status is decided by the explicit list there, not by the numeric values.
	/// </summary>
	public enum ButtonType
	{
		Text = 10,
		TextFeatured = 20,

		TextAndIcon = 30,
		TextAndIconFeatured = 40,

		TextAndPriceVertical = 50,
		TextAndPriceVerticalFeatured = 60,

		TextAndPriceHorizontal = 65,
		TextAndPriceHorizontalFeatured = 66,

		NoTextAndPrice = 70,
		NoTextAndPriceFeatured = 80
	}

	public ButtonType type = ButtonType.Text;
	public Sprite featuredButtonSprite; // This is the sprite used on featured buttons
	public Image featuredButtonImage;
	public Button button;

	public Transform normalRoot;
	public Text normalText;

	public Transform iconRoot;
	public Text iconText;
	public Image icon;

	public Transform textAndPriceVerticalRoot;
	public Text textAndPriceVerticalText;
	public UICurrencyPrice textAndPriceVerticalPrice;

	public Transform textAndPriceHorizontalRoot;
	public Text textAndPriceHorizontalText;
	public UICurrencyPrice textAndPriceHorizontalPrice;

	public Transform noTextAndPriceRoot;
	public UICurrencyPrice noTextAndPricePrice;

	[HeaderAttribute("Localization")]
	public bool useTextLocalization;
	[ConditionalHideAttribute("useTextLocalization")]
	public string textLocalizationKey = string.Empty;

	public Transform shining;
	public UnityEngine.Events.UnityEvent spendCallback = new UnityEngine.Events.UnityEvent();

	private Button _button;
	public UISoundClick soundClick;
	public bool useGradientInFeaturedText = true;

	void Awake()
	{
		_button = GetComponent<Button>();
	}
	
	void Start()
	{
		// Exactly one layout root is made active. A type that matched no case would leave all
		// roots as they were.
		switch (type)
		{
			case ButtonType.Text:
			case ButtonType.TextFeatured:
				normalRoot.gameObject.SetActive(true);
				iconRoot.gameObject.SetActive(false);
				textAndPriceVerticalRoot.gameObject.SetActive(false);
				textAndPriceHorizontalRoot.gameObject.SetActive(false);
				noTextAndPriceRoot.gameObject.SetActive(false);
				break;
			case ButtonType.TextAndIcon:
			case ButtonType.TextAndIconFeatured:
				normalRoot.gameObject.SetActive(false);
				iconRoot.gameObject.SetActive(true);
				textAndPriceVerticalRoot.gameObject.SetActive(false);
				textAndPriceHorizontalRoot.gameObject.SetActive(false);
				noTextAndPriceRoot.gameObject.SetActive(false);
				break;
			case ButtonType.TextAndPriceVertical:
			case ButtonType.TextAndPriceVerticalFeatured:
				normalRoot.gameObject.SetActive(false);
				iconRoot.gameObject.SetActive(false);
				textAndPriceVerticalRoot.gameObject.SetActive(true);
				textAndPriceHorizontalRoot.gameObject.SetActive(false);
				noTextAndPriceRoot.gameObject.SetActive(false);
				break;
			case ButtonType.TextAndPriceHorizontal:
			case ButtonType.TextAndPriceHorizontalFeatured:
				normalRoot.gameObject.SetActive(false);
				iconRoot.gameObject.SetActive(false);
				textAndPriceVerticalRoot.gameObject.SetActive(false);
				textAndPriceHorizontalRoot.gameObject.SetActive(true);
				noTextAndPriceRoot.gameObject.SetActive(false);
				break;
			case ButtonType.NoTextAndPrice:
			case ButtonType.NoTextAndPriceFeatured:
				normalRoot.gameObject.SetActive(false);
				iconRoot.gameObject.SetActive(false);
				textAndPriceVerticalRoot.gameObject.SetActive(false);
				textAndPriceHorizontalRoot.gameObject.SetActive(false);
				noTextAndPriceRoot.gameObject.SetActive(true);
				break;
		}

		bool featured = 	type == ButtonType.TextFeatured || type == ButtonType.TextAndIconFeatured || 
							type == ButtonType.TextAndPriceVerticalFeatured || type == ButtonType.TextAndPriceHorizontalFeatured || 
							type == ButtonType.NoTextAndPriceFeatured;
		shining.gameObject.SetActive(featured);
		if (featured)
		{
			featuredButtonImage.sprite = featuredButtonSprite;

			// Gradients on all four text slots are toggled, including slots whose layout is
			// hidden. Every slot must be assigned, or GetComponent fails on a null entry.
			Text[] texts = new Text[] { normalText, iconText, textAndPriceVerticalText, textAndPriceHorizontalText };
			for (int i = 0; i < texts.Length;++i)
			{
				UIGradient gradient = texts[i].GetComponent<UIGradient>();
				if (gradient != null)
				{
					gradient.enabled = useGradientInFeaturedText;
				}
			}
		}

		if (useTextLocalization)
		{
			// Localized text replaces any text set earlier, but a later SetButtonText call can
			// still override it.
			SetButtonText(SmartLocalization.LanguageManager.Instance.GetTextValue(textLocalizationKey));
		}
	}

	public void SetButtonText(string text)
	{
		// All four text slots are written whatever the type, so every layout shows the same text.
		normalText.text = textAndPriceHorizontalText.text = textAndPriceVerticalText.text = iconText.text = text;
	}

	public void SetPrice(CurrencyPrice price)
	{
		// All three price widgets share one price. This is why OnSpendClick can read the vertical
		// widget's price for any price layout.
		noTextAndPricePrice.price = textAndPriceHorizontalPrice.price = textAndPriceVerticalPrice.price = price;
	}
	
	void OnEnable()
	{
		if (type == ButtonType.TextAndPriceVertical || type == ButtonType.TextAndPriceVerticalFeatured || type == ButtonType.TextAndPriceHorizontal || type == ButtonType.TextAndPriceHorizontalFeatured || type == ButtonType.NoTextAndPrice || type == ButtonType.NoTextAndPriceFeatured)
		{
			_button.onClick.AddListener(OnSpendClick);
			// The generic click sound is switched off for price buttons, leaving the buy or
			// refusal sound to play instead.
			soundClick.enabled = false;
		}
	}
	
	void OnDisable()
	{
		// The listener is removed unconditionally. For non-price types it was never added, so
		// removing it has no effect.
		_button.onClick.RemoveListener(OnSpendClick);
	}
	
	private void OnSpendClick()
	{
		// GetPersistentEventCount counts only listeners assigned in the inspector. Listeners added
		// by code at runtime do not enable spending.
		if (textAndPriceVerticalPrice.price != null && spendCallback.GetPersistentEventCount() > 0) // Spend only when there is someone listening
		{
			// This button is passed as the ICurrencySpender, and a false result plays the open
			// sound as a refusal cue.
			if (CurrencyManager.instance.SpendCurrency(this, textAndPriceVerticalPrice.price.currency, textAndPriceVerticalPrice.price.quantity) == false)
			{
				AudioManager.instance.guiSource.PlayOneShot(AudioManager.instance.audioClipUIButtonOpen);
			}
		}
	}
	
	/// <summary>
	/// Handles the spend outcome for this spender. A failure does nothing here.
	/// </summary>
	public void DidSpend(bool success)
	{
		if (success)
		{
			spendCallback.Invoke();
			AudioManager.instance.guiSource.PlayOneShot(AudioManager.instance.audioClipUIButtonBuy);
		}
	}
}
