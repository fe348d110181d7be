/*
 * Shop menu that rebuilds its horizontal list of IAP entries on every enable and opens the pack
 * details form when a pack entry is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIShop : UIMenu
{
	public Transform currencyShopItemPrefab = null;

	public ScrollRect scroll;

	public UIPackShopInfo packShopInfo = null;

	public bool showGold = true;
	public bool showMoney = true;
	public bool showPacks = true;


	void OnEnable()
	{
		EventManager.instance.onIAPPackClickedEvent.AddListener(OnIAPPackClicked);

		UpdateInfo();
	}

	void OnDisable()
	{
		EventManager.instance.onIAPPackClickedEvent.RemoveListener(OnIAPPackClicked);
	}

	private void OnIAPPackClicked(IAPData data)
	{
		packShopInfo.packData = data;
		packShopInfo.PushForm();
	}
	
	private void UpdateInfo()
	{
		List<IAPData> availableIAPs = InventoryData.instance.GetAvailableIAPs();
		TransformExtension.DestroyChildren(scroll.content);

		// Entries are grouped Pack, then Gold, then Money, each group skipped when its show flag
		// is off. Within a group they keep GetAvailableIAPs order, and locked IAPs are left out.
		foreach (IAPData.Type type in new IAPData.Type[] { IAPData.Type.Pack, IAPData.Type.Gold, IAPData.Type.Money })
		{
			if (type == IAPData.Type.Pack && !showPacks)
				continue;

			if (type == IAPData.Type.Gold && !showGold)
				continue;

			if (type == IAPData.Type.Money && !showMoney)
				continue;

			foreach (IAPData iapData in availableIAPs)
			{
				if (iapData.iapType == type && iapData.IsUnlocked())
				{
					UIShopItem item = GameObject.Instantiate(currencyShopItemPrefab).GetComponent<UIShopItem>();
					item.data = iapData;
					item.transform.SetParent(scroll.content, false);
				}
			}
		}

		scroll.horizontalNormalizedPosition = 0.0f;

		// Rebuilds the layout at once so the content width is correct before CenterScroll measures
		// it.
		LayoutRebuilder.ForceRebuildLayoutImmediate(scroll.content.GetComponent<RectTransform>());
		StartCoroutine(CenterScroll());
	}

	System.Collections.IEnumerator CenterScroll()
	{
		if (scroll.content.childCount > 0)
		{
			Transform startItem = scroll.content.GetChild(0);
			// Maps the first item's x, less half the viewport, onto the scroll range: content 1000
			// wide, viewport 400, item at 500 gives (500 - 200) / 600 = 0.5.
			float offset = scroll.content.rect.size.x - scroll.viewport.rect.size.x;
			float newValue = Mathf.Clamp01((startItem.localPosition.x - (scroll.viewport.rect.size.x / 2.0f)) / offset);
			scroll.horizontalNormalizedPosition = newValue;
		}
		yield return null;
	}

}
