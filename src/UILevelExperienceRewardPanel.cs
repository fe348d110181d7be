/*
 * Shows the player's current range (icon, level, name and progress toward the next range) and,
 * when experience rewards are pending, animates them into the player's experience. On enable it
 * resets the glow and sound, refreshes the display through UpdateInfo, and then either calls
 * ConsumePendantExperience or shows the close button. ConsumePendantExperience sums and removes
 * the pending experience rewards into _pendingExperience. The IncreaseSlider coroutine then adds
 * that amount frame by frame, levelling up whenever the next range's threshold is met and queueing
 * that range's currency rewards as new pending rewards. The continue button appears when the
 * coroutine ends, and its handler hides the panel and raises the closed event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using SmartLocalization;

public class UILevelExperienceRewardPanel : MonoBehaviour
{
    public Image rangeImage;
    public Text rangeLevelText;
    public Text rangeNameText;
    public Text rangeNextText;
    public Slider rangeSlider;
    public Image rangeGlow;
    public Button buttonClose;
    public Button buttonContinue;
    public Transform levelUpContainer;
    public Image levelUpRangeImage;
    public CanvasAnimation levelUpAnimation;
    public Text levelUpRangeText;
    public AudioSource audioSourceUpgrade;
    public AudioClip audioClipLevelUp;

    /// <summary>
    /// Experience taken out of the pending rewards that IncreaseSlider has not yet added; the
    /// coroutine only ever lowers it.
    /// </summary>
    private int _pendingExperience;
    
    /// <summary>
    /// Static check, usable before the panel is shown, that reads the same pending list
    /// ConsumePendantExperience empties.
    /// </summary>
    public static bool IsExperiencePending()
    {
        PlayerStats stats = PlayerStats.instance;
        List<PlayerStats.PendingReward> rewards = stats.GetCurrencyPendingRewards(CurrencyData.Type.Experience);
        return rewards.Count > 0;
    }

    void OnEnable()
    {
        // The upgrade loop stays disabled until IncreaseSlider turns it on, so enabling the panel
        // is silent.
        this.audioSourceUpgrade.enabled = false;
        this.rangeGlow.gameObject.SetActive(false);
        UpdateInfo();
        // With nothing pending there is no animation, so the close button shows and continue is
        // hidden.
        if (PlayerStats.instance.GetCurrencyPendingRewards(CurrencyData.Type.Experience).Count > 0)
        {
            ConsumePendantExperience();
        }
        else
        {
            this.buttonClose.gameObject.SetActive(true);
            this.buttonContinue.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Progress is current experience over the next range's threshold, e.g. 150 of 600 sets the
    /// slider to 0.25. With no next range the slider is hidden and the "no more" text shown; with
    /// no range for the current level nothing is changed.
    /// </summary>
    void UpdateInfo()
    {
        RangeData range = InventoryData.instance.GetRangeByLevel(PlayerStats.instance.level);
        if (range != null)
        {
            this.rangeImage.sprite = range.icon;
            this.rangeLevelText.text = LanguageManager.Instance.GetTextValue("Range") + " " + range.level;
            this.rangeNameText.text = range.GetLocalizedName();
            RangeData nextRange = InventoryData.instance.GetRangeByLevel(PlayerStats.instance.level + 1);
            if (nextRange != null)
            {
                this.rangeNextText.text = LanguageManager.Instance.GetTextValue("RangeExpForNext") + ": " + PlayerStats.instance.currencyExperience + "/" + nextRange.experience;
                this.rangeSlider.value = (float)PlayerStats.instance.currencyExperience / (float)nextRange.experience;
            }
            else
            {
                this.rangeNextText.text = LanguageManager.Instance.GetTextValue("RangeNoMore");
				this.rangeSlider.gameObject.SetActive(false);
            }
        }
    }

    public void ConsumePendantExperience()
    {
        // Reset before summing so a second call never adds to an earlier total.
        this._pendingExperience = 0;

        PlayerStats stats = PlayerStats.instance;
        List<PlayerStats.PendingReward> rewards = stats.GetCurrencyPendingRewards(CurrencyData.Type.Experience);
        for (int i = 0; i < rewards.Count; i++)
        {
            this._pendingExperience += rewards[i].quantity;
        }
        // The rewards are removed here, before the animation, so a later IsExperiencePending
        // returns false and a second call finds nothing to add.
        stats.RemoveCurrencyPendingRewards(CurrencyData.Type.Experience);

        this.buttonClose.gameObject.SetActive(false);
        // Both buttons stay hidden while the coroutine runs; continue is shown again when it
        // finishes.
        this.buttonContinue.gameObject.SetActive(false);
        StartCoroutine(this.IncreaseSlider());
    }

    IEnumerator IncreaseSlider()
    {
        this.buttonClose.gameObject.SetActive(false);
        yield return new WaitForSeconds(1);

        this.rangeGlow.gameObject.SetActive(true);

        CurrencyManager currencyManager = CurrencyManager.instance;
        PlayerStats stats = PlayerStats.instance;
        RangeData range = InventoryData.instance.GetRangeByLevel(stats.level);
        RangeData nextRange = InventoryData.instance.GetRangeByLevel(stats.level + 1);

        // A third of the total per second, at least 1, so filling takes about three seconds unless
        // the per-step cap slows it; e.g. 900 pending gives 300 per second.
        int expPerSecond = Mathf.Max(1, Mathf.FloorToInt(this._pendingExperience / 3f));
        this.audioSourceUpgrade.loop = true;
        this.audioSourceUpgrade.enabled = true;
		this.audioSourceUpgrade.Play();
        float elapsed = 0;

        // Ends when the pending amount is used up or when there is no next range; any amount still
        // pending in the second case is not added.
        while (this._pendingExperience > 0 && nextRange != null)
        {
            elapsed += Time.deltaTime;

            // Each frame adds deltaTime times the rate, floored, then clamped to at least 1 and at
            // most the smaller of what is pending and what is still needed for the threshold. A
            // step therefore never crosses a level boundary: at 300 per second and 0.016 s the
            // step is 4, but with only 2 still needed it is 2.
            int expInc = Mathf.Clamp(Mathf.FloorToInt(Time.deltaTime * expPerSecond), 1, Mathf.Min(this._pendingExperience, nextRange.experience - stats.currencyExperience));
            currencyManager.AddCurrency(CurrencyData.Type.Experience, expInc);
            this._pendingExperience -= expInc;

            this.rangeSlider.value = (float)stats.currencyExperience / (float)nextRange.experience;
            // Pitch climbs from 0.75 to 1.5 over the first three seconds and then stays at 1.5,
            // since Lerp clamps its factor.
            this.audioSourceUpgrade.pitch = Mathf.Lerp(0.75f, 1.5f, elapsed / 3);
            UpdateInfo();
			
			// The threshold amount is spent so the count restarts for the new level; because the
			// step is capped at the amount needed, the count is back at zero here.
			if (stats.currencyExperience >= nextRange.experience)
            {
                currencyManager.SpendCurrency(CurrencyData.Type.Experience, nextRange.experience);
				stats.level++;
                MenuManager.justLeveledUp = true;

                // Both ranges are read again for the new level; the loop condition uses the new
                // nextRange.
                range = InventoryData.instance.GetRangeByLevel(stats.level);
                nextRange = InventoryData.instance.GetRangeByLevel(stats.level + 1);

                int money = 0;
                int gold = 0;

                // Every currency reward of the newly reached range is queued as a pending reward.
                // Money and Gold are also totalled, and those totals are used only for the
                // level-up analytics event.
                for (int i = 0; i < range.currencyRewards.Count; i++)
                {
                    CurrencyPrice reward = range.currencyRewards[i];
                    stats.pendingRewards.Add(PlayerStats.PendingReward.CreateCurrencyReward(reward.currency, reward.quantity));

                    switch (reward.currency)
                    {
                        case CurrencyData.Type.Money:
                            money += reward.quantity;
                            break;
                        case CurrencyData.Type.Gold:
                            gold += reward.quantity;
                            break;
                    }
                }

                DeltaDNAManager.SendLevelUpEvent(new VirtualCurrency(money, gold, 0, null));

                CrateData classicCrate = InventoryData.instance.GetCrateByType(CrateData.Type.Classic);
                CrateData premiumCrate = InventoryData.instance.GetCrateByType(CrateData.Type.Premium);

                // The level rises one step at a time, so an exact match catches each unlock level
                // as it is reached.
                if (classicCrate.playerLevelToUnlock == stats.level) stats.showWarehouseTutorial = true;
                if (premiumCrate.playerLevelToUnlock == stats.level) stats.showPremiumCrateTutorial = true;
                if (UIBlackMarket.unlockLevel == stats.level) stats.showBlackMarketTutorial = true;

                for (int i = 0; i < InventoryData.instance.crates.Count; i++)
                {
                    CrateData crate = InventoryData.instance.crates[i];
                    if (crate.playerLevelToUnlock == stats.level)
                    {
                        PlayerStats.pendingUnlockCrates.Add(crate.type);
                    }
                }

                // One item unlocking at this level is enough to set the flag, hence the break.
                List<PlayerItemData> items = InventoryData.instance.GetAllPlayerItems();
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].playerLevelToUnlock == stats.level)
                    {
                        PlayerStats.pendingNewWarehouseItems = true;
                        break;
                    }
                }

                // Offers that unlock at this level get their limited-offer timer reset.
                for (int i = 0; i < InventoryData.instance.iaps.Count; i++)
                {
                    IAPData iap = InventoryData.instance.iaps[i];
                    if (iap.playerLevelToUnlock == stats.level)
                    {
                        iap.ResetLimitedOfferTime();
                    }
                }

                // The level-up clip plays while the upgrade loop is paused. The banner stays up
                // for 2.8 seconds before its animation is enabled and filling resumes.
                AudioManager.instance.guiSource.PlayOneShot(this.audioClipLevelUp);
                this.audioSourceUpgrade.Pause();
                this.levelUpRangeImage.sprite = range.icon;
                this.levelUpRangeText.text = range.GetLocalizedName();
                this.levelUpContainer.gameObject.SetActive(true);
                yield return new WaitForSeconds(2.8f);
                this.levelUpAnimation.enabled = true;
                this.audioSourceUpgrade.UnPause();
                UpdateInfo();
            }

            // One step per frame.
            yield return null;
        }

        // With looping off, the upgrade sound stops at the end of its current pass.
        this.audioSourceUpgrade.loop = false;
        this.buttonContinue.gameObject.SetActive(true);
		this.rangeGlow.gameObject.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// For campaign stages in region 1 this sends a progress event carrying the stage order, then
    /// hides the panel and raises onLevelExperiencePanelClosed.
    /// </summary>
    public void OnButtonContinueClick()
    {
        if (GameManager.instance != null)
        {
            StageData stage = GameManager.instance.stage;

            if (stage.IsCampaign() && stage.campaign.region == 1)
            {
                DeltaDNAManager.SendFTUELevelProgress(stage.campaign.order);
            }
        }

        this.gameObject.SetActive(false);
        EventManager.instance.onLevelExperiencePanelClosed.Invoke();
    }
}
