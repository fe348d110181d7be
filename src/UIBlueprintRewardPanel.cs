/*
 * Shows pending rewards as a row of cards the player turns over one by one, and then shows a close
 * or continue control when enough are turned. OnEnable takes rewards from PlayerStats and clears
 * them there, builds one UIBlueprint card per reward, and decides how many cards must be
 * discovered. In mystery mode it first shuffles the cards with tweens and then asks for fewer
 * cards than are shown. EventManager callbacks drive progress: OnBlueprintDiscovered counts turned
 * cards, a currency shortfall opens the fast shop, and an IAP purchase reopens the panel while
 * keeping its current cards. The static purchase flag carries state from one enable to the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SmartLocalization;

public class UIBlueprintRewardPanel : MonoBehaviour
{
    public ScrollRect scroll;
    public HorizontalLayoutGroup scrollLayout;
    public Button closeButton;
    public Button continueFromMisteryPrizeButton;
    public Transform tapToClaimRoot;
    public Transform chooseCardsRoot;
    public Transform misteryPrizeRoot;
    public Transform shuffleGlow;
    public Transform stashRoot;
    public Text tapToClaimText;
    public Text chooseCardsText;
    public UIBlueprint blueprintPrefab;
    public UIMaxBlueprintsReached maxBlueprintsReached;
    public UIFastShop fastShop;
    public AudioClip audioClipShow;
    public AudioClip audioClipShuffle;

    private int _numBlueprintsToDiscover;
    private int _numBlueprintsDiscovered;
    /// <summary>
    /// Scrap total saved when the panel opens, so OnBlueprintDiscovered can tell when the first
    /// discovery in this session adds scraps.
    /// </summary>
    private int _numAccumScrapsBeforeDiscover;
    private bool _isMisteryReward;
    private bool _maxBlueprintsReachedShown;
    private bool _sendMissionRewardsAnalytics;
    private List<PlayerStats.PendingReward> _rewards = new List<PlayerStats.PendingReward>();
    private List<Blueprint> _discoveredBlueprints = new List<Blueprint>();

    /// <summary>
    /// Static so that it survives the panel being disabled; it tells the next OnEnable to keep the
    /// current cards instead of rebuilding them.
    /// </summary>
    private static bool _isRewardPendingBecauseBoughtIAP = false;

	/// <summary>
	/// True while a purchase reopen is pending, or while either PlayerStats list still holds
	/// rewards that OnEnable would consume.
	/// </summary>
	public static bool IsRewardPending()
	{
		PlayerStats playerStats = PlayerStats.instance;
		return _isRewardPendingBecauseBoughtIAP || playerStats.GetBlueprintPendingRewards().Count > 0 || playerStats.safeMisteryPendingRewards.Count > 0;
	}

    void OnEnable()
    {
        // Reopened after a purchase: the cards built earlier stay in place, and only cards whose
        // reward is still uncollected are made secret again.
        if (_isRewardPendingBecauseBoughtIAP)
        {
            for (int i = 0; i < scroll.content.childCount; i++)
            {
                UIBlueprint uiBlueprint = scroll.content.GetChild(i).GetComponent<UIBlueprint>();
                if (!uiBlueprint.blueprint.isRewardCollected) //NOTE: only secret the ones not to be shown
                {
                    uiBlueprint.ConvertToSecret(true);
                }
            }
        }
        else
        {
			_discoveredBlueprints.Clear();

			PlayerStats playerStats = PlayerStats.instance;

			int numMisteryItemsToDiscover = 0; //NOTE: mistery items that should be discovered by player, not ones that will be given anyway

			// Mystery mode applies only when the full mystery list is longer than the safe list;
			// the player then chooses as many cards as the safe list holds. For example, 5 mystery
			// and 2 safe rewards show 5 cards, and the player picks 2.
			if (playerStats.safeMisteryPendingRewards.Count > 0)
			{
				if (PlayerStats.misteryPendingRewards.Count > playerStats.safeMisteryPendingRewards.Count)
				{
					//NOTE: copy to our list with all mistery rewards
					_rewards = new List<PlayerStats.PendingReward>(PlayerStats.misteryPendingRewards);
					_isMisteryReward = true;
					numMisteryItemsToDiscover = playerStats.safeMisteryPendingRewards.Count;
				}
				else
				{
					//NOTE: copy to our list with all safe rewards
					_rewards = new List<PlayerStats.PendingReward>(playerStats.safeMisteryPendingRewards);
					_isMisteryReward = false;
				}
				// Both source lists are emptied whichever one was copied, so the same rewards are
				// never offered again by a later enable.
				PlayerStats.misteryPendingRewards.Clear();
				playerStats.safeMisteryPendingRewards.Clear();
				_sendMissionRewardsAnalytics = true;
			}
			else
			{
				//NOTE: copy to our list
				_rewards = playerStats.GetBlueprintPendingRewards();
				_isMisteryReward = false;
				playerStats.RemoveBlueprintPendingRewards();
				_sendMissionRewardsAnalytics = false;
			}

            // Compared in OnBlueprintDiscovered against the live total to detect the first
            // blueprint that turns into scraps.
            _numAccumScrapsBeforeDiscover = playerStats.currencyScrapAccum;
            _numBlueprintsDiscovered = 0;

            scroll.content.DestroyChildren();
            closeButton.gameObject.SetActive(false);
            stashRoot.gameObject.SetActive(false);


			// Safe cards built so far; a later reward for the same item is added to its quantity
			// instead of making a new card.
			List<Blueprint> blueprintsAlwaysDiscoverable = new List<Blueprint>();

            // Per item, how many normal blueprints already have a card in this panel; the
            // non-mystery split reads it.
            Dictionary<PlayerItemData, int> remainingBlueprintsPerItem = new Dictionary<PlayerItemData, int>();

			for (int rewardIndex = 0; rewardIndex < _rewards.Count; rewardIndex++)
			{
                PlayerStats.PendingReward r = _rewards[rewardIndex];

				if (r.type == PlayerStats.PendingReward.Type.Currency)
				{
					UIBlueprint uiBlueprint = Instantiate<UIBlueprint>(blueprintPrefab);
					uiBlueprint.blueprint = Blueprint.CreateCurrencyBlueprint(r.currencyType, r.quantity);
					uiBlueprint.transform.SetParent(scroll.content, false);
				}
				else if (r.type == PlayerStats.PendingReward.Type.Blueprint)
				{
					PlayerItemData playerItemData = InventoryData.instance.GetItemByIdent(r.itemIdent);

					if (playerItemData != null)
					{
                        // When a safe card for this item already exists, the whole quantity is
                        // merged into it, finalQuantity becomes 0, and the reward gets no card of
                        // its own.
                        int finalQuantity = r.quantity;

                        //NOTE: increase quantity if blueprint is in always discoverable list
                        for (int blueprintIndex = 0; blueprintIndex < blueprintsAlwaysDiscoverable.Count; blueprintIndex++)
                        {
                            Blueprint blueprint = blueprintsAlwaysDiscoverable[blueprintIndex];
                            if (blueprint.playerItem == playerItemData)
                            {
                                blueprint.quantity += finalQuantity;
                                finalQuantity = 0;
                                break;
                            }
                        }

                        if (finalQuantity == 0)
                        {
                            continue;
                        }
                        

						int numRemainingBluprintsForMaxUpgrade = playerItemData.GetRemainingBlueprintsForMaxUpgrade();

                        int numSafeBlueprintsGenerated = 0;

						// Mystery: if the item can still be upgraded, the card is capped at what
						// is left to max, so with 3 left a reward of 5 shows 3. At max level, the
						// whole amount becomes a safe card instead.
						if (_isMisteryReward)
                        {
                            if (numRemainingBluprintsForMaxUpgrade > 0)
                            {
								//NOTE: safe generation
                                finalQuantity = Mathf.Min(finalQuantity, numRemainingBluprintsForMaxUpgrade);
                                numSafeBlueprintsGenerated = 0;
								
							}
							else
							{
								//NOTE: mistery generation
								numSafeBlueprintsGenerated = finalQuantity;
								finalQuantity = 0;
							}
						}
                        else
                        {
                            // Non-mystery split example: a reward of 5, with 6 left to max and 3
                            // already shown for this item, gives 5-(6-3)=2, clamped to [0,
                            // min(3,5)], so 2 safe and 3 normal. For the first reward of an item
                            // quantityUpgraded is 0, so the upper bound is 0 and no safe card is
                            // made.
                            int quantityUpgraded = 0;

                            if (remainingBlueprintsPerItem.ContainsKey(playerItemData))
                            {
                                quantityUpgraded = remainingBlueprintsPerItem[playerItemData];
                            }
                            //NOTE: some weird code that justs gives safe blueprints if player was to receive multiple blueprints, where one of them is item's upgrade
							numSafeBlueprintsGenerated = Mathf.Clamp(finalQuantity - (numRemainingBluprintsForMaxUpgrade - quantityUpgraded), 0, Mathf.Min(quantityUpgraded, finalQuantity));

							finalQuantity -= numSafeBlueprintsGenerated;
                        }

						if (numSafeBlueprintsGenerated > 0)
						{
							// Safe cards are flagged with forceCollectScaps and remembered for
							// merging.
							Blueprint discoveredBp = Blueprint.CreatePlayerItemBlueprint(playerItemData, numSafeBlueprintsGenerated);
							discoveredBp.forceCollectScaps = true;

							blueprintsAlwaysDiscoverable.Add(discoveredBp);

							UIBlueprint uiBlueprint = Instantiate<UIBlueprint>(blueprintPrefab);
							uiBlueprint.blueprint = discoveredBp;
							uiBlueprint.transform.SetParent(scroll.content, false);
						}

						if (finalQuantity > 0)
						{
							// A normal card; its count is added to the item's running total for
							// later rewards of the same item.
							UIBlueprint uiBlueprint = Instantiate<UIBlueprint>(blueprintPrefab);
							uiBlueprint.blueprint = Blueprint.CreatePlayerItemBlueprint(playerItemData, finalQuantity);
							uiBlueprint.transform.SetParent(scroll.content, false);

                            //NOTE: add to remaining blueprints per item stack list
                            if (remainingBlueprintsPerItem.ContainsKey(playerItemData))
                            {
                                remainingBlueprintsPerItem[playerItemData] += finalQuantity;
                            }
                            else
                            {
                                remainingBlueprintsPerItem.Add(playerItemData, finalQuantity);
                            }
						}
					}
				}
			}

			// Mystery choice is used only when 1 to childCount-1 cards must be picked. Otherwise
			// every card must be discovered and all start secret. _isMisteryReward is unchanged,
			// so the shuffle below still runs in that case.
			if (_isMisteryReward && numMisteryItemsToDiscover > 0 && numMisteryItemsToDiscover < scroll.content.childCount)
			{
				_numBlueprintsToDiscover = numMisteryItemsToDiscover;
				chooseCardsRoot.gameObject.SetActive(false);
				misteryPrizeRoot.gameObject.SetActive(true);
			}
			else
			{
				_numBlueprintsToDiscover = scroll.content.childCount;
				misteryPrizeRoot.gameObject.SetActive(false);
				UpdateChooseCardsText();

				for (int i = 0; i < scroll.content.childCount; i++)
				{
					UIBlueprint uiBlueprint = scroll.content.GetChild(i).GetComponent<UIBlueprint>();
					uiBlueprint.ConvertToSecret(true);
				}
			}

			// Nothing to discover: the panel hides itself and fires the closed event at once. The
			// return skips the flag reset, the show sound and listener registration.
			if (_numBlueprintsToDiscover == 0) 
			{
				//NOTE: FTUE fix to go to next step
				gameObject.SetActive(false);
				EventManager.instance.onBlueprintRewardPanelClosed.Invoke();
				return;
			}

			// Keeps the row pinned to its left end until the player scrolls.
			StartCoroutine(ScrollToOriginCoroutine());


			if (_isMisteryReward)
			{
				StartCoroutine(RandomBlueprintsCoroutine());
			}

			tapToClaimRoot.gameObject.SetActive(false);
			continueFromMisteryPrizeButton.gameObject.SetActive(false);
        }

		// Reached on both branches, so a purchase reopen is handled only once.
		_isRewardPendingBecauseBoughtIAP = false;

        AudioManager.instance.guiSource.PlayOneShot(audioClipShow);

        // Registered on each enable and removed in OnDisable, so only an active panel reacts to
        // these events.
        EventManager.instance.onBlueprintDiscovered.AddListener(OnBlueprintDiscovered);
        EventManager.instance.onNotEnoughCurrencyToDiscoverBlueprint.AddListener(OnNotEnoughCurrencyToDiscoverBlueprint);
        EventManager.instance.onIAPPurchaseEvent.AddListener(OnIAPPurchaseEvent);
    }

    void OnDisable()
    {
        StopCoroutine(ScrollToOriginCoroutine());
        EventManager.instance.onBlueprintDiscovered.RemoveListener(OnBlueprintDiscovered);
        EventManager.instance.onNotEnoughCurrencyToDiscoverBlueprint.RemoveListener(OnNotEnoughCurrencyToDiscoverBlueprint);
        EventManager.instance.onIAPPurchaseEvent.RemoveListener(OnIAPPurchaseEvent);
    }

    void UpdateChooseCardsText()
    {
        // The choose-cards prompt is hidden once the discovered count reaches the target.
        chooseCardsRoot.gameObject.SetActive((_numBlueprintsToDiscover - _numBlueprintsDiscovered) > 0);

		if (_isMisteryReward)
		{
			if (_numBlueprintsToDiscover == 1)
			{
				chooseCardsText.text = LanguageManager.Instance.GetTextValue("Choose1Card");
			}
			else
			{
				// Example: 3 to pick with 1 picked gives the ChooseCards text for 3, followed by
				// the ChooseCardsLeft text for 2 in brackets; with 2 picked the suffix is
				// Choose1CardLeft. Nothing is added before the first pick.
				string extraMessage = string.Empty;
				if (_numBlueprintsDiscovered > 0)
				{
					int numCardsLeft = _numBlueprintsToDiscover - _numBlueprintsDiscovered;
					if (numCardsLeft == 1)
					{
						extraMessage = " (" + LanguageManager.Instance.GetTextValue("Choose1CardLeft") + ")";
					}
					else
					{
						extraMessage = " (" + string.Format(LanguageManager.Instance.GetTextValue("ChooseCardsLeft"), numCardsLeft) + ")";
					}
				}
				chooseCardsText.text = string.Format(LanguageManager.Instance.GetTextValue("ChooseCards"), _numBlueprintsToDiscover) + extraMessage;
			}
		}
		else
		{
			chooseCardsText.text = LanguageManager.Instance.GetTextValue("ClaimYourRewards");
		}
    }

    IEnumerator RandomBlueprintsCoroutine()
    {
        // Every card gets ConvertToSecret(false) before the shuffle and ConvertToSecret(true) at
        // the end; shuffleOrders[i] is the slot that child i moves to.
        yield return new WaitForSeconds(1.6f);

        List<Vector3> srcLocalPositions = new List<Vector3>();
        List<int> shuffleOrders = new List<int>();
        for (int i = 0; i < scroll.content.childCount; i++)
        {
            Transform child = scroll.content.GetChild(i);
            srcLocalPositions.Add(child.localPosition);
            shuffleOrders.Add(i);

            child.GetComponent<UIBlueprint>().ConvertToSecret(false);
        }

        shuffleOrders.Shuffle();

        yield return new WaitForSeconds(0.5f);

        // The layout group is turned off so that tweened positions are not overwritten; the saved
        // positions are then put back on every child before tweening.
        scrollLayout.enabled = false;

        LayoutRebuilder.ForceRebuildLayoutImmediate(scroll.content);

        //NOTE: create animations and reset to source positions. first animate to 0, then to needed position
        for (int i = 0; i < scroll.content.childCount; i++ )
        {
            Transform child = scroll.content.GetChild(i);
            child.localPosition = srcLocalPositions[i];

            // Each card slides to x=0, waits 0.65s, then slides to the x of its shuffled slot; all
            // cards tween at once.
            float xPos = srcLocalPositions[shuffleOrders[i]].x;

            DOTween.Sequence()
                .Append(child.DOLocalMoveX(0.0f, 0.35f).SetEase(Ease.OutQuad))
                .AppendInterval(0.65f)
                .Append(child.DOLocalMoveX(xPos, 0.35f).SetEase(Ease.OutQuad))
            ;
        }

        yield return new WaitForSeconds(0.35f);

        shuffleGlow.gameObject.SetActive(true);
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < scroll.content.childCount; i++ )
        {
            children.Add(scroll.content.GetChild(i));
        }

        // Sibling order is rebuilt to match the new slots so the re-enabled layout keeps them.
        // With shuffleOrders [2,0,1], child 1 goes to index 0, child 2 to 1 and child 0 to 2. The
        // children list is captured first because SetSiblingIndex changes GetChild order.
        for (int order = 0; order < shuffleOrders.Count; order++)
        {
            int index = shuffleOrders.FindIndex( (x) => { return x == order; });
            children[index].SetSiblingIndex(order);
        }

        AudioManager.instance.guiSource.PlayOneShot(audioClipShuffle);

        // 0.35s plus 1.0s matches the tween length (0.35+0.65+0.35=1.35s), so the layout is turned
        // back on as the cards land.
        yield return new WaitForSeconds(1.0f);

        UpdateChooseCardsText();

        scrollLayout.enabled = true;

        for (int i = 0; i < scroll.content.childCount; i++)
        {
            Transform child = scroll.content.GetChild(i);
            child.GetComponent<UIBlueprint>().ConvertToSecret(true);
        }
    }
	
	IEnumerator ScrollToOriginCoroutine()
    {
        while (true)
        {
			// Any horizontal velocity means the player is scrolling, so pinning stops for good.
			if (scroll.velocity.x != 0.0f)
			{
				//NOTE: player set velocity himself, it's time to stop coroutine
				break;
			}
			scroll.horizontalNormalizedPosition = 0.0f;

            yield return null;
        }

        yield return null;
    }

    void OnBlueprintDiscovered(Blueprint blueprint)
    {
        blueprint.CollectReward();
        
        _discoveredBlueprints.Add(blueprint);
        _numBlueprintsDiscovered++;

        PlayerStats stats = PlayerStats.instance;
		// Shown at most once per panel instance, with a one-second delay: on the first discovery
		// that raises the scrap total when it was 0 at open.
		if (!_maxBlueprintsReachedShown && 
            _numAccumScrapsBeforeDiscover == 0 && 
            stats.currencyScrapAccum > 0)
		{
            StartCoroutine(ShowMaxBlueprintsReached(blueprint));
            _maxBlueprintsReachedShown = true;
		}

        if (_numBlueprintsDiscovered >= _numBlueprintsToDiscover)
        {
            // Mystery end: cards left unchosen stay in the row, each offered for 20 gold, next to
            // the stash and the continue button.
            if (_isMisteryReward)
            {
                stashRoot.gameObject.SetActive(true);
                continueFromMisteryPrizeButton.gameObject.SetActive(true);

				for (int i = 0; i < scroll.content.childCount; i++ )
				{
					UIBlueprint uiBlueprint = scroll.content.GetChild(i).GetComponent<UIBlueprint>();
					if (!uiBlueprint.blueprint.isRewardCollected)
					{
						uiBlueprint.SetDiscoverPrice(new CurrencyPrice(CurrencyData.Type.Gold, 20));
					}
				}
            }
            else
            {
                tapToClaimRoot.gameObject.SetActive(false);

                if (GameManager.instance != null)
                {
                    StageData stage = GameManager.instance.stage;
                    if (stage.IsCampaign() && stage.campaign.region == 1)
                    {
                        DeltaDNAManager.SendFTUERewardEnd(stage.campaign.order);
                    }
                }

                if (DeltaDNAManager.GetLastFTUEStep().Equals("Tutorial_Crate_Clasic_Reward_Start"))
                {
                    DeltaDNAManager.SendFTUE("Tutorial_Crate_Clasic_Reward_End");
                }

                // Non-mystery end: the close button and the tap-to-continue text appear after
                // 1.5s.
                StartCoroutine(ShowCloseButton());
            }
        }

        UpdateChooseCardsText();
    }

	void OnNotEnoughCurrencyToDiscoverBlueprint(CurrencyPrice price)
	{
        CurrencyData currencyData = InventoryData.instance.GetCurrencyByType(price.currency);

        fastShop.textTitle.text = string.Format(LanguageManager.Instance.GetTextValue("CurrencyNotEnoughTitle"), currencyData.GetLocalizedName().TagStringWithColor(currencyData.color));

		List<IAPData> allCurrencyIAPs = new List<IAPData>();
		
		List<IAPData> iaps = new List<IAPData>();

		if (price.currency == CurrencyData.Type.Gold)
		{
			allCurrencyIAPs = InventoryData.instance.GetAvailableGoldIAPs();
		}
		else
		{
			allCurrencyIAPs = InventoryData.instance.GetAvailableMoneyIAPs();
		}

		int currencyCurrent = CurrencyManager.instance.GetCurrency(price.currency);

		for (int i = 0; i < allCurrencyIAPs.Count; i++ )
		{
			IAPData iap = allCurrencyIAPs[i];

			// Only packs that cover the shortfall are offered; for example, a price of 50 with 30
			// held keeps packs worth at least 20. If the player already holds enough, the
			// shortfall is negative and every pack passes.
			if (iap.GetValueIncludingOneTimeBonusIfAvailable() >= price.quantity - currencyCurrent)
			{
				iaps.Add(iap);
			}
		}

        fastShop.iaps.Clear();
        fastShop.iaps.AddRange(iaps);
        fastShop.gameObject.SetActive(true);
	}

    public void OnIAPPurchaseEvent(IAPManager.IAPPurchase purchase)
    {
        StartCoroutine(ResetPendingRewardsCoroutine());
    }

    IEnumerator ResetPendingRewardsCoroutine()
    {
        // The flag is set and the panel hidden one frame after the purchase callback, not inside
        // it.
        yield return null;

        _isRewardPendingBecauseBoughtIAP = true;

        gameObject.SetActive(false);
        UIPendingRewards.instance.gameObject.SetActive(false);
        // Turning UIPendingRewards off and on runs its enable logic again; IsRewardPending reports
        // true while the flag is set.
        UIPendingRewards.instance.gameObject.SetActive(true);
    }
    
    IEnumerator ShowMaxBlueprintsReached(Blueprint b)
    {
        yield return new WaitForSeconds(1.0f);

        maxBlueprintsReached.maxBlueprintReached = b;
        maxBlueprintsReached.gameObject.SetActive(true);
    }

    IEnumerator ShowCloseButton()
    {
        yield return new WaitForSeconds(1.5f);

        closeButton.gameObject.SetActive(true);
        tapToClaimRoot.gameObject.SetActive(true);
        tapToClaimText.text = LanguageManager.Instance.GetTextValue("TapToContinue");

        yield return null;
    }

    public void OnClickButtonClose()
    {
        PlayerStats stats = PlayerStats.instance;

        if (GameManager.instance != null)
        {
            StageData stage = GameManager.instance.stage;
            if (stage.IsCampaign() && stage.campaign.region == 1)
            {
                DeltaDNAManager.SendFTUERewardContinue(stage.campaign.order);
            }
        }
        if (DeltaDNAManager.GetLastFTUEStep().Equals("Tutorial_Crate_Clasic_Reward_End"))
        {
            DeltaDNAManager.SendFTUE("Tutorial_Crate_Clasic_Reward_Continue");
        }

        // Set only when the rewards came from the mystery or safe lists.
        if (_sendMissionRewardsAnalytics)
        {
            DeltaDNAManager.SendMissionRewardEvent(_discoveredBlueprints);
        }

        _rewards.Clear();

        this.gameObject.SetActive(false);

        EventManager.instance.onBlueprintRewardPanelClosed.Invoke();
    }
}
