/*
 * One shop entry for an IAPData. UpdateInfo rebuilds the icon and texts, marks bought one-time
 * products as sold out, and adds a one-time bonus label and a limited-offer timer where they
 * apply. Clicking buys currency products directly or broadcasts pack clicks for the details form.
 * Every entry hears every purchase event but reacts only to its own ident. It then queues and
 * saves the currency reward, reports analytics, opens the pending rewards window, records the
 * ident and redraws.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class UIShopItem : MonoBehaviour
{
	public Transform itemIconContainer = null;
	public Button button = null;
	public Text textTitle = null;
	public Text textSubtitle = null;
	public Text textFooter = null;
	public Transform soldOut = null;

	public Transform oneTimeBonusRoot = null;
	public Text oneTimeQuantityText = null;

	public Transform limitedTimeOfferRoot = null;
	public Text limitedTimeOfferLeftText = null;


	private IAPData _data = null;

	
	public IAPData data
	{
		get
		{
			return _data;
		}
		set
		{
			_data = value;
			UpdateInfo();
		}
	}

	void OnEnable()
	{
		UpdateInfo();
		EventManager.instance.onIAPPurchaseEvent.AddListener(OnIAPPurchaseEvent);
	}

	void OnDisable()
	{
		EventManager.instance.onIAPPurchaseEvent.RemoveListener(OnIAPPurchaseEvent);
	}

	/// <summary>
	/// With no bonus given, only the root is toggled and the label text is left as it was.
	/// </summary>
	private void EnableOneTimeBonus(bool enable, CurrencyPrice bonus = null)
	{
		oneTimeBonusRoot.gameObject.SetActive(enable);
		if (bonus != null)
		{
			CurrencyData currency = InventoryData.instance.GetCurrencyByType(bonus.currency);
			oneTimeQuantityText.text = string.Format("+{0} {1}", bonus.quantity, currency.GetLocalizedName());
			oneTimeQuantityText.color = currency.color;
		}
	}

	/// <summary>
	/// Shows days and hours only, each tagged with the first letter of its localized word, so 2
	/// days 5 hours 40 minutes shows 2 and 5. A zero or negative span shows the last-chance text,
	/// which is set even while the root is hidden.
	/// </summary>
	private void EnableLimitedTimeOffer(bool enable, System.TimeSpan timeLeft)
	{
		limitedTimeOfferRoot.gameObject.SetActive(enable);
		if (timeLeft.TotalSeconds > 0)
		{
			string format = LanguageManager.Instance.GetTextValue("TimeOfferLeft");

			string days = LanguageManager.Instance.GetTextValue("TimeDays").Substring(0, 1);
			string hours = LanguageManager.Instance.GetTextValue("TimeHours").Substring(0, 1);
			limitedTimeOfferLeftText.text = string.Format(format, string.Format("{0}{1} {2}{3}", timeLeft.Days, days, timeLeft.Hours, hours));
		}
		else
		{
			limitedTimeOfferLeftText.text = LanguageManager.Instance.GetTextValue("IAPLastChance");
		}
	}

	private void UpdateInfo()
	{
		if (_data != null)
		{

			// The old icon is destroyed and a fresh one spawned on each refresh; its Image becomes
			// the button's target graphic.
			TransformExtension.DestroyChildren(itemIconContainer);
			Transform cacheIcon = GameObject.Instantiate(_data.iconPrefab);
			cacheIcon.SetParent(itemIconContainer, false);

			button.targetGraphic = cacheIcon.GetComponent<Image>();

			bool hasBeenBought = _data.HasBeenPurchasedBefore();
			// Repeatable products stay buyable after purchase; one-time products become sold out
			// and non-interactable once bought.
			bool isAvailableForPurchase = (_data.canBePurchasedMultipleTimes || !hasBeenBought);
			button.interactable = isAvailableForPurchase;
			soldOut.gameObject.SetActive(!isAvailableForPurchase);

			switch (data.iapType)
			{
			case IAPData.Type.Money:
			case IAPData.Type.Gold:
				{
					CurrencyData.Type currencyType = (data.iapType == IAPData.Type.Gold ? CurrencyData.Type.Gold : CurrencyData.Type.Money);
					CurrencyData currency = InventoryData.instance.GetCurrencyByType(currencyType);

					textTitle.text = _data.value + " " + currency.GetLocalizedName();
					textTitle.color = currency.color;
					textSubtitle.text = _data.GetLocalizedName();

					// The bonus shows only before the first purchase, and only when its value is
					// positive.
					if (data.oneTimeBonusValue > 0 && !hasBeenBought)
					{
						EnableOneTimeBonus(true, new CurrencyPrice(currency.type, data.oneTimeBonusValue));
					}
					else
					{
						EnableOneTimeBonus(false, null);
					}

					// Currency entries show the store's localized price, while packs show a
					// see-contents prompt instead.
					textFooter.text = IAPManager.instance.GetProductLocalizedPrice(data.ident);
				}
				break;

			case IAPData.Type.Pack:
				{
					textTitle.text = data.GetLocalizedName();
					textTitle.color = Color.white;
					textSubtitle.text = LanguageManager.Instance.GetTextValue("IAPPackSubtitle");
					textFooter.text = LanguageManager.Instance.GetTextValue("IAPSeeWhatIncludes");
					EnableOneTimeBonus(false, null);
				}
				break;
			}

			// A sold-out limited offer hides its timer.
			if (_data.isLimitedTimeOffer && isAvailableForPurchase)
			{
				EnableLimitedTimeOffer(true, _data.GetRemainingLimitedOfferTime());
			}
			else
			{
				EnableLimitedTimeOffer(false, System.TimeSpan.Zero);
			}
		}
	}


	public void OnClick()
	{
		DeltaDNAManager.SendUseGUIEvent(_data.ident);

		switch (data.iapType)
		{
		case IAPData.Type.Gold:
		case IAPData.Type.Money:
			IAPManager.instance.BuyProductID(_data.ident);
			break;

		case IAPData.Type.Pack:
			EventManager.instance.onIAPPackClickedEvent.Invoke(_data);
			break;
		}
	}

	public void OnIAPPurchaseEvent(IAPManager.IAPPurchase purchase)
	{
		if (purchase.success && purchase.ident.Equals(_data.ident))
		{
			switch (data.iapType)
			{
			case IAPData.Type.Gold:
			case IAPData.Type.Money:
				{
					VirtualCurrency vc;
					CurrencyData.Type currencyType = (data.iapType == IAPData.Type.Gold ? CurrencyData.Type.Gold : CurrencyData.Type.Money);

					int rewardValue = _data.GetValueIncludingOneTimeBonusIfAvailable();
					PlayerStats.instance.pendingRewards.Add(PlayerStats.PendingReward.CreateCurrencyReward(currencyType, rewardValue));
					PlayerStats.instance.Save(true);

					// Money is reported to analytics as diamonds and Gold as coins, with the other
					// amount zero.
					int diamond = currencyType == CurrencyData.Type.Money ? rewardValue : 0;
					int coin = currencyType == CurrencyData.Type.Gold ? rewardValue : 0;
					vc = new VirtualCurrency(diamond, coin, 0, null);

					RealCurrency rc = IAPManager.instance.GetDeltaDNACurrency(data.ident);
					DeltaDNAManager.SendIAPPurchaseEvent(data.ident, vc, rc);

					UIPendingRewards.instance.gameObject.SetActive(true);
				}
				break;

			case IAPData.Type.Pack:
				break;
			}

			PlayerStats.instance.purchasedIAPs.Add(purchase.ident);
			UpdateInfo();
		}
	}

}
