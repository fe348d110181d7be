// Stands in for the game's billing service, IAPManager (with its purchase result, IAPPurchase, and the
// price it reports to analytics, RealCurrency). Plain stand-in written from the callers (UIShopItem,
// UIPackShopInfo, UIFastShop, UISettings, UIBlueprintRewardPanel): no store is reached, so every
// purchase answers unpaid (success false) and a restore cannot run (RestorePurchases answers false).
// Only a test's own call, IAPManager.TestApprovePurchases = true, makes purchases succeed.
// Results go out through the static event PurchaseFinished (EventManager passes them on as
// onIAPPurchaseEvent). With no store, no price is known: prices are empty.
using System;
using UnityEngine;

public class IAPManager : MonoBehaviour
{
	/// <summary>The result of a purchase of one product.</summary>
	public class IAPPurchase
	{
		public string ident;
		public bool success;

		public IAPPurchase(string ident, bool success)
		{
			this.ident = ident;
			this.success = success;
		}
	}

	/// <summary>For tests only: while true, purchases succeed. Cleared when the engine stand-in resets.</summary>
	public static bool TestApprovePurchases;

	/// <summary>Every purchase result, successful or not.</summary>
	public static event Action<IAPPurchase> PurchaseFinished;

	private static IAPManager _instance;

	static IAPManager()
	{
		EngineLoop.Resetting += () =>
		{
			TestApprovePurchases = false;
			PurchaseFinished = null;
		};
	}

	/// <summary>The billing service, made when first asked for; it lives across scenes.</summary>
	public static IAPManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject service = new GameObject("IAPManager");
				DontDestroyOnLoad(service);
				_instance = service.AddComponent<IAPManager>();
			}
			return _instance;
		}
	}

	/// <summary>The price the store shows for the product: no store is reached, so empty.</summary>
	public string GetProductLocalizedPrice(string ident)
	{
		return string.Empty;
	}

	/// <summary>The product's price for analytics: no store is reached, so null.</summary>
	public RealCurrency GetDeltaDNACurrency(string ident)
	{
		return null;
	}

	/// <summary>Buys the product: unpaid (fails) unless a test approved purchases. The result goes to PurchaseFinished.</summary>
	public void BuyProductID(string ident)
	{
		IAPPurchase purchase = new IAPPurchase(ident, TestApprovePurchases);
		Debug.Log("[IAPManager] Purchase of " + ident + (purchase.success ? " approved by the test" : " failed: unpaid"));
		if (PurchaseFinished != null)
		{
			PurchaseFinished(purchase);
		}
	}

	/// <summary>No store is reached, so nothing can be restored: answers false.</summary>
	public bool RestorePurchases()
	{
		return false;
	}
}

/// <summary>A real-money amount, as analytics records a purchase.</summary>
public class RealCurrency
{
	/// <summary>ISO 4217 code, e.g. "USD".</summary>
	public string realCurrencyType;
	/// <summary>In the currency's smallest unit (cents).</summary>
	public int realCurrencyAmount;
}
