/*
 * Drives an item upgrade screen. It shows the item's header, stats, blueprint progress and upgrade
 * price, and lists where more blueprints can be found. UpdatePanel recomputes everything from the
 * item's progress. It runs on enable, when an upgrade, unlock, blueprint reward or craft event
 * concerns the same item, and when the stats animation finishes. Listeners live only between
 * OnEnable and OnDisable. OnUpgradeBought spends blueprints, raises the level, saves, starts the
 * stats animation and raises onItemUpgraded, which refreshes this panel too.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIItemUpgradePanel : UIForm
{
	/// <summary>
	/// Must be assigned before the panel is enabled; UpdatePanel does nothing while it is null.
	/// </summary>
	[HideInInspector]
	public PlayerItemData item;

	public UIItemHeader header;
	public UIItemStats stats;
	public UIBlueprint blueprint;
	public UIBlueprintCollectedText blueprintCollected;
	public UIUpgradeSlider slider;
	public UIFormButton buttonUpgrade;
	public UIUpgradeItemAnimationPanel upgradeAnimationPanel;
	public UIPackShopInfo packShopInfo;
	public UICraftingPanel craftingPanel;
	public UIBlueprintStageFinder blueprintStageFinderPanel;

	public Transform itemUpgradedContainer;
	public Transform itemUpgradedTextPrefab;

	[Header("Find blueprints")]
	public Transform findBlueprintsRoot;
	public Transform findBlueprintsButtonContainer;
	public Transform findBlueprintsStage;
	public Transform findBlueprintsCrateClassic;
	public Transform findBlueprintsCratePremium;
	public Transform findBlueprintsCrateEpic;
	public Transform findBlueprintsBlackMarket;
	public Transform findBlueprintsPack;
	public Transform findBlueprintsCraft;
	public Text findBlueprintsLeftText;
	public Text findBlueprintsNoLocationText;
	public Transform findBlueprintsSlotsRoot;

	void OnEnable()
	{
		// Clears upgrade confirmation texts that OnUpgradeBought instantiated during an earlier
		// visit.
		itemUpgradedContainer.DestroyChildren();

		UpdatePanel();
		EventManager.instance.onItemUpgraded.AddListener(OnItemUpgraded);
		EventManager.instance.onUpgradeItemStatsAnimationFinished.AddListener(OnUpgradeItemStatsAnimationFinished);
		EventManager.instance.onBlueprintRewardCollected.AddListener(OnBlueprintRewardCollected);
		EventManager.instance.onPlayerItemUnlockedEvent.AddListener(OnPlayerItemUnlockedEvent);
		EventManager.instance.onBlueprintCraftedEvent.AddListener(OnBlueprintCraftedEvent);
	}

	void OnDisable()
	{
		EventManager.instance.onItemUpgraded.RemoveListener(OnItemUpgraded);
		EventManager.instance.onUpgradeItemStatsAnimationFinished.RemoveListener(OnUpgradeItemStatsAnimationFinished);
		EventManager.instance.onBlueprintRewardCollected.RemoveListener(OnBlueprintRewardCollected);
		EventManager.instance.onPlayerItemUnlockedEvent.RemoveListener(OnPlayerItemUnlockedEvent);
		EventManager.instance.onBlueprintCraftedEvent.RemoveListener(OnBlueprintCraftedEvent);
	}

	private void OnItemUpgraded(PlayerItemData anItem)
	{
		if (anItem == item)
			UpdatePanel();
	}

	/// <summary>
	/// The event carries no item, so the panel refreshes whichever item finished animating.
	/// </summary>
	private void OnUpgradeItemStatsAnimationFinished()
	{
		UpdatePanel();
	}

	private void OnBlueprintRewardCollected(Blueprint blueprint)
	{
		if (blueprint.blueprintType == Blueprint.Type.PlayerItem)
		{
			if (blueprint.playerItem == item)
			{
				UpdatePanel();
			}
		}
	}

	private void OnPlayerItemUnlockedEvent(PlayerItemData anItem)
	{
		if (anItem == item)
			UpdatePanel();
	}

	private void OnBlueprintCraftedEvent(Blueprint blueprint)
	{
		if (blueprint.playerItem == item)
		{
			UpdatePanel();
		}
	}

	private void UpdatePanel()
	{
		if (item != null)
		{
			var progress = item.GetProgress();
			// canUpgrade is false once the item is locked or at maxLevel; it decides whether the
			// header and stats preview next-level values.
			bool canUpgrade = !progress.locked && progress.level < progress.item.maxLevel;

			{
				blueprint.blueprint = Blueprint.CreatePlayerItemBlueprint(item, 1);
				slider.item = item;
				blueprintCollected.item = item;
				header.showNextUpgrades = canUpgrade;
				header.item = item;
        // Assigning stats.item rebuilds its bars, so that step is skipped while they animate; the
        // animation-finished event calls UpdatePanel again afterwards.
        if (!stats.isRunningAnimation)
        {
          stats.showNextUpgrades = canUpgrade;
          stats.item = item;
        }
        

      }

      // The upgrade button is hidden at max level or while locked. Otherwise it shows the next
      // level's price and appears only when CanUpgrade reports enough blueprints.
      if (progress.level >= item.maxLevel || progress.locked)
			{
				buttonUpgrade.gameObject.SetActive(false);
			}
			else
			{
				CurrencyPrice price = item.GetStats(progress.level + 1).upgradePrice;
				buttonUpgrade.SetPrice(price);

				bool hasEnoughBlueprints = progress.CanUpgrade();
				buttonUpgrade.gameObject.SetActive(hasEnoughBlueprints);
			}
			
			// Blueprints still missing are required minus collected; for example, 10 required and
			// 7 collected leaves 3. Zero or less hides the whole finder section.
			int blueprintsToUpgrade = progress.GetUpgradeBlueprintsRequired() - progress.blueprintsCollected;
			if (blueprintsToUpgrade > 0)
			{
				findBlueprintsRoot.gameObject.SetActive(true);

				string bpLeft = blueprintsToUpgrade.ToString();
				// The localized template has different wording for locked items and receives the
				// missing count as its first format argument.
				string bpLeftId = progress.locked ? "BlueprintsLeftToUnlock" : "BlueprintsLeftToUpgrade";
				findBlueprintsLeftText.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue(bpLeftId), bpLeft);

				int playerLevel = PlayerStats.instance.level;
				CrateData crateDataClassic = InventoryData.instance.GetCrateByType(CrateData.Type.Classic);
				CrateData crateDataPremium = InventoryData.instance.GetCrateByType(CrateData.Type.Premium);
				CrateData crateDataEpic = InventoryData.instance.GetCrateByType(CrateData.Type.Epic);
				List<PlayerStats.BlackMarketBlueprint> blackMarketBlueprints = PlayerStats.instance.blackMarketBlueprints;

				findBlueprintsPack.gameObject.SetActive(InventoryData.instance.GetAvailableIAPsIncludingItem(item).Count > 0);
				findBlueprintsStage.gameObject.SetActive(PlayerStats.instance.GetAvailableStagesContainingItemBlueprintReward(item, false).Count > 0);

				// A crate button shows only when the crate is unlocked, the player has reached the
				// item's unlock level, and the item's rarity lies within the crate's inclusive
				// loot range.
				bool unlockedLevel = playerLevel >= item.playerLevelToUnlock;
				bool isItemCrateClassicProbable = crateDataClassic.IsUnlocked() && unlockedLevel && item.rarity >= crateDataClassic.minRarityLoot && item.rarity <= crateDataClassic.maxRarityLoot;
				bool isItemCratePremiumProbable = crateDataPremium.IsUnlocked() && unlockedLevel && item.rarity >= crateDataPremium.minRarityLoot && item.rarity <= crateDataPremium.maxRarityLoot;
				bool isItemCrateEpicProbable = crateDataEpic.IsUnlocked() && unlockedLevel && item.rarity >= crateDataEpic.minRarityLoot && item.rarity <= crateDataEpic.maxRarityLoot;
				findBlueprintsCrateClassic.gameObject.SetActive(isItemCrateClassicProbable);
				findBlueprintsCratePremium.gameObject.SetActive(isItemCratePremiumProbable);
				findBlueprintsCrateEpic.gameObject.SetActive(isItemCrateEpicProbable);

				// The black market button needs the market to be unlocked and at least one unsold
				// offer with this item's ident.
				bool isItemInBlackMarket = false;
				if (UIBlackMarket.IsUnlocked())
				{
					for (int j = 0; j < blackMarketBlueprints.Count; j++)
					{
						var blackMarketBlueprint = blackMarketBlueprints[j];
						isItemInBlackMarket |= (blackMarketBlueprint.itemIdent.Equals(item.ident) && !blackMarketBlueprint.sold);
					}
				}
				findBlueprintsBlackMarket.gameObject.SetActive(isItemInBlackMarket);
				// Crafting needs some accumulated scrap and at least one blueprint still missing
				// for the next upgrade.
				findBlueprintsCraft.gameObject.SetActive(PlayerStats.instance.currencyScrapAccum > 0 && item.GetRemainingBlueprintsForNextUpgrade() > 0);

				// Contar botones activos
				int numButtons = 0;
				// Counts the visible option buttons. With none, the container and slots are hidden
				// and the no-location text is shown instead.
				for (int i = 0; i < findBlueprintsButtonContainer.childCount; i++)
				{
					if(findBlueprintsButtonContainer.GetChild(i).gameObject.activeSelf)
					{
						numButtons++;
					}
				}
				findBlueprintsButtonContainer.gameObject.SetActive(numButtons > 0);
				findBlueprintsNoLocationText.gameObject.SetActive(numButtons == 0);
				findBlueprintsSlotsRoot.gameObject.SetActive(numButtons > 0);
				for (int i = 0; i < findBlueprintsSlotsRoot.childCount; i++)
				{
					// Slots at indices below numButtons are hidden, so placeholders fill only the
					// positions after the buttons; for example, 3 buttons and 5 slots leave slots
					// 3 and 4 visible.
					findBlueprintsSlotsRoot.GetChild(i).gameObject.SetActive(i >= numButtons);
				}
			}
			else
			{
				findBlueprintsRoot.gameObject.SetActive(false);
			}
		}
	}


	public void OnFindBlueprintStageClicked()
	{
		blueprintStageFinderPanel.item = item;
		blueprintStageFinderPanel.PushForm();
	}
	public void OnFindBlueprintBlackMarketClicked()
	{
		MenuManager.instance.Push(MenuManager.Type.BlackMarket);
	}
	public void OnFindBlueprintCrateClassicClicked()
	{
		MenuManager.instance.Push(MenuManager.Type.WarehouseCrateShowroomClassic);
	}
	public void OnFindBlueprintCratePremiumClicked()
	{
		MenuManager.instance.Push(MenuManager.Type.WarehouseCrateShowroomPremium);
	}
	public void OnFindBlueprintCrateEpicClicked()
	{
		MenuManager.instance.Push(MenuManager.Type.WarehouseCrateShowroomEpic);
	}

	public void OnFindBlueprintPackClicked()
	{
		var availableIAPs = InventoryData.instance.GetAvailableIAPsIncludingItem(item);
		// Several packs open the shop, exactly one opens its info form directly, and none does
		// nothing.
		if (availableIAPs.Count > 1)
		{
			MenuManager.instance.Push(MenuManager.Type.Shop);
		}
		else if (availableIAPs.Count == 1)
		{
			IAPData iapData = availableIAPs[0];
			packShopInfo.packData = iapData;
			packShopInfo.PushForm();
		}
	}

	public void OnFindBlueprintCraftClicked()
	{
		// The crafting panel gets a blueprint for exactly the count still missing for the next
		// upgrade.
		int bpToCraft = item.GetRemainingBlueprintsForNextUpgrade();
		if (bpToCraft > 0)
		{
			craftingPanel.blueprint = Blueprint.CreatePlayerItemBlueprint(item, bpToCraft);
			craftingPanel.PushForm();
		}

		// Pressing this marks the scrap tutorial as seen and saves, even when no crafting form was
		// pushed.
		if (PlayerStats.instance.showScrapsTutorial)
		{
			PlayerStats.instance.showScrapsTutorial = false;
			PlayerStats.instance.Save(false);
		}
	}


	public void OnUpgradeButtonClicked()
	{
		DeltaDNAManager.SendUseGUIEvent(string.Format("mejora_{0}_{1}", item.GetDeltaDNAType(), item.GetDeltaDNAName()));

		if (item.GetItemType() == PlayerItemData.Type.Weapon)
		{
			DeltaDNAManager.SendFTUE("Tutorial_Weapon_Upgrade_Free");
		}
	}

	public void OnUpgradeBought()
	{
		// A running animation is stopped and the panel refreshed first, so the stat bars are
		// rebuilt before the new animation begins.
		if (stats.isRunningAnimation)
		{
			stats.StopUpgradeAnimation();
			UpdatePanel();
		}


		PlayerStats.PlayerItemProgress progress = item.GetProgress();
		// Eliminar blueprints
		progress.RemoveBlueprints(progress.GetUpgradeBlueprintsRequired());

		// Subir nivel
		progress.level++;

		// Guardar
		PlayerStats.instance.Save(true);

		// Consume Delta DNA
		CurrencyPrice price = item.GetStats(progress.level).upgradePrice;
		// price is read after the level increment, so it is the price of the level just reached,
		// the one the button showed as level + 1.
		DeltaDNAManager.SendUpgradeItemEvent(item, price.GetDeltaDNAVirtualCurrency());


		stats.RunUpgradeAnimation(2f);

		UIHeader.instance.UpdateMessages();

    Transform upgradedText = Object.Instantiate(itemUpgradedTextPrefab);
    upgradedText.SetParent(itemUpgradedContainer, false);
    upgradedText.localPosition = Vector3.zero;

    // This event also reaches this panel's OnItemUpgraded, which calls UpdatePanel; that refresh
    // leaves the stats alone if their animation started.
    EventManager.instance.onItemUpgraded.Invoke(item);
  }
}
