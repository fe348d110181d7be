/*
 * Quick shop that rebuilds one shop item per entry in iaps each time it is enabled and then
 * scrolls to the start. Any IAP purchase event hides the whole shop, whatever was bought.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIFastShop : MonoBehaviour 
{
	public Transform shopItemPrefab;
	public ScrollRect scroll;
	public Text textTitle;

	public List<IAPData> iaps = new List<IAPData>();

	void OnEnable()
	{
		EventManager.instance.onIAPPurchaseEvent.AddListener(OnIAPPurchaseEvent);
		UpdateInfo();
	}

	void OnDisable()
	{
		EventManager.instance.onIAPPurchaseEvent.RemoveListener(OnIAPPurchaseEvent);
	}

	private void UpdateInfo()
	{
		scroll.content.DestroyChildren();
		for (int i = 0; i < iaps.Count; ++i)
		{
			var iap = iaps[i];
			UIShopItem item = Object.Instantiate(shopItemPrefab).GetComponent<UIShopItem>();
			item.data = iap;
			// Passing false keeps the prefab's local layout values instead of preserving its world
			// position.
			item.transform.SetParent(scroll.content,false);
		}
		StartCoroutine(CenterScroll());
	}
	
	private IEnumerator CenterScroll()
	{
		// Forces the layout to update for the newly added items, waits one frame, and then moves
		// the scroll to its leftmost position (0).
		LayoutRebuilder.ForceRebuildLayoutImmediate(scroll.content.GetComponent<RectTransform>());
		yield return null;
		scroll.horizontalNormalizedPosition = 0;
		yield return null;
	}
	
	private void OnIAPPurchaseEvent(IAPManager.IAPPurchase purchase)
	{
		this.gameObject.SetActive(false);
	}
}
