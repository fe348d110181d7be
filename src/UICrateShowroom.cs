/*
 * Crate showroom that shows a crate's name, contents, rarity range and price, and offers a buy or
 * a one-blueprint video reward. UpdatePanel fills everything from the CrateData for crateType on
 * enable; UpdateVideoButton also runs every frame to keep the countdown live. Buying loots the
 * crate's blueprints into pending rewards, saves, passes crateType to the opening screen and
 * pushes it. A video success whose request ID matches this screen's request loots one blueprint
 * and opens pending rewards directly.
 */
using System;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UICrateShowroom : MonoBehaviour
{
    public ScrollRectBlueprintShowRoom scroll;
    public UIBlueprint blueprintPrefab;
    public CrateData.Type crateType;
    public UICrateOpening crateOpening;
    public Text crateName;
    public Text textNumBlueprints;
    public Text textRarity;
    public Image cratePreview;
    public UIFormButton buyButton;
    public UIFormButton videoButton;
    public Text videoButtonFooterText;
    public Text orText;
    public Transform nextVideo;
    public Text nextVideoFooterText;

    /// <summary>
    /// Set by UpdatePanel when the shown price is zero. It hides the video offer and makes
    /// OnBuyCrate reset the free-crate timer.
    /// </summary>
    private bool _freeCrate;
    /// <summary>
    /// Stays -1 until a video is requested; only a success event carrying the same ID is acted on.
    /// </summary>
    private int _videoRequestID = -1;
    
    void OnEnable()
    {
        EventManager.instance.onVideoRewardSuccessEvent.AddListener(OnVideoRewardSuccessEvent);

        UpdatePanel();
    }

    void OnDisable()
    {
        EventManager.instance.onVideoRewardSuccessEvent.RemoveListener(OnVideoRewardSuccessEvent);
    }

    public void UpdatePanel()
    {
        CrateData crate = InventoryData.instance.GetCrateByType(crateType);

        if (crate != null)
        {
            cratePreview.sprite = crate.sprite;
            crateName.text = crate.GetLocalizedName();
            crateName.color = crate.textColor;

            // Gathered highest first. Legendary counts only as the maximum and Common only as the
            // minimum; Epic and Rare count when their enum value lies inside the crate's range.
            List<RarityData> rarities = new List<RarityData>();
            if (crate.maxRarityLoot == RarityData.Type.Legendary)
                rarities.Add(InventoryData.instance.GetRarityByType(RarityData.Type.Legendary));

            if ((int)crate.minRarityLoot <= (int)RarityData.Type.Epic && (int)crate.maxRarityLoot >= (int)RarityData.Type.Epic)
                rarities.Add(InventoryData.instance.GetRarityByType(RarityData.Type.Epic));

            if ((int)crate.minRarityLoot <= (int)RarityData.Type.Rare && (int)crate.maxRarityLoot >= (int)RarityData.Type.Rare)
                rarities.Add(InventoryData.instance.GetRarityByType(RarityData.Type.Rare));

            if (crate.minRarityLoot == RarityData.Type.Common)
                rarities.Add(InventoryData.instance.GetRarityByType(RarityData.Type.Common));

            string rarityText = LanguageManager.Instance.GetTextValue("CrateRarityContains");

            // The template gets one argument: a single colored name, or names joined by commas
            // with the localized "And" before the last. Example with Epic, Rare, Common: "Epic,
            // Rare And Common" in the localized word. With no rarities the template is left
            // unformatted.
            if (rarities.Count == 1)
            {
                RarityData rarity = rarities[0];

                string taggedRarityName = ColorConverter.TagStringWithColor(rarity.GetLocalizedName(), rarity.color);
                rarityText = string.Format(rarityText, taggedRarityName);
            }
            else if (rarities.Count > 1)
            {
                string rarityComposite = string.Empty;

                for (int i = 0; i < rarities.Count; ++i)
                {
                    RarityData rarity = rarities[i];

                    string taggedRarityName = ColorConverter.TagStringWithColor(rarity.GetLocalizedName(), rarity.color);

                    if (i == 0)
                        rarityComposite = rarityComposite + taggedRarityName;
                    else if (i == rarities.Count - 1)
                        rarityComposite = rarityComposite + string.Format(" {0} {1}", LanguageManager.Instance.GetTextValue("And"), taggedRarityName);
                    else
                        rarityComposite = rarityComposite + ", " + taggedRarityName;
                }

                rarityText = string.Format(rarityText, rarityComposite);
            }

            textRarity.text = rarityText;

            // Blueprint count in yellow at 1.5 times the video footer font size, rounded up; size
            // 20 gives 30.
            string blueprintStr = string.Format("<size={0}>{1}</size>", Mathf.CeilToInt(videoButtonFooterText.fontSize * 1.5f), ColorConverter.TagStringWithColor(crate.numBlueprints.ToString(), Color.yellow));
            string footerText = string.Format(LanguageManager.Instance.GetTextValue("CrateBuy"), blueprintStr);

            buyButton.SetButtonText(footerText);

            CurrencyPrice priceToShow;
            // An available free crate shows a zero price in the crate's own currency.
            if (crate.IsFreeCrateAvailable())
                priceToShow = new CurrencyPrice(crate.price.currency, 0);
            else
                priceToShow = crate.price;

            buyButton.SetPrice(priceToShow);
            _freeCrate = priceToShow.quantity == 0;

            UpdateVideoButton();

            // update scroll list
            CrateLoot loot = new CrateLoot(crate);
            scroll.ResetItems(loot.GetAvailableItemList());
        }
    }

    /// <summary>
    /// Polled each frame so the countdown text and the switch between countdown and video button
    /// follow the clock.
    /// </summary>
    void Update()
    {
        UpdateVideoButton();
    }

    void UpdateVideoButton()
    {
        CrateData crate = InventoryData.instance.GetCrateByType(crateType);

        bool videoActive = false;
        bool showNextVideo = false;
        // Hidden while the crate is free. Otherwise the button shows if a video crate is available
        // now, or the countdown shows if one is still allowed today; the "or" text shows with
        // either.
        if (!_freeCrate)
        {
            if (crate.IsVideoCrateAvailable())
            {
                videoActive = true;
            }
            else if (crate.IsVideoCrateAllowedToday())
            {
                showNextVideo = true;
            }
        }

        videoButton.gameObject.SetActive(videoActive);
        nextVideo.gameObject.SetActive(showNextVideo);
        orText.gameObject.SetActive(videoActive || showNextVideo);

        if (videoActive)
        {
            // Label for one free blueprint, in white at 1.2 times the footer font size.
            string blueprintStr = string.Format("<size={0}>{1}</size>", Mathf.CeilToInt(videoButtonFooterText.fontSize * 1.2f), ColorConverter.TagStringWithColor(1.ToString(), Color.white));
            videoButtonFooterText.text = string.Format(LanguageManager.Instance.GetTextValue("VideoFreeBlueprint"), blueprintStr);
        }
        else if (showNextVideo)
        {
            TimeSpan remainingTime = crate.GetRemainingTimeForNextVideoCrate();
            // Days are dropped, so 1 day 2:03:04 remaining shows as 02:03:04.
            TimeSpan timeToShow = new TimeSpan(remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
            nextVideoFooterText.text = timeToShow.ToString();
        }
    }

    public void OnBuyCrate()
    {
        CrateData crate = InventoryData.instance.GetCrateByType(crateType);

        // A free purchase restarts the free-crate timer; this method touches no currency.
        if (_freeCrate)
        {
            crate.ResetTimeForNextFreeCrate();

            if (crate.type == CrateData.Type.Classic)
                DeltaDNAManager.SendFTUE("Tutorial_Crate_Clasic_Open_Free");
        }
        
        PlayerStats playerStats = PlayerStats.instance;
        CrateLoot crateLoot = new CrateLoot(crate);
        // Repeated items are disallowed for this loot run.
        crateLoot.allowRepeatedItems = false;

        // One random slot in [0, numBlueprints) uses the guaranteed rarity as its minimum; the
        // rest use minRarityLoot. Example: 3 blueprints and a draw of 1 gives slot 1 the
        // guaranteed rarity. With zero blueprints nothing is looted.
        int indexOfGuaranteedBlueprint = Random.Range(0, crate.numBlueprints);

        List<Blueprint> lootedBlueprints = new List<Blueprint>();
        for (int i = 0; i < crate.numBlueprints; ++i)
        {
            Blueprint blueprint = null;

            RarityData.Type minRarity = (indexOfGuaranteedBlueprint == i) ? crate.rarityGuaranteed : crate.minRarityLoot;

            blueprint = crateLoot.lootBlueprint(minRarity);

            lootedBlueprints.Add(blueprint);
        }

        for (int i = 0; i < lootedBlueprints.Count; ++i)
        {
            Blueprint blueprint = lootedBlueprints[i];
            playerStats.pendingRewards.Add(PlayerStats.PendingReward.CreateBlueprintReward(blueprint.playerItem.ident, blueprint.quantity));
        }

        // Any crate purchase clears both tutorial flags.
        playerStats.showWarehouseTutorial = false;
        playerStats.showPremiumCrateTutorial = false;
        playerStats.Save(false);

        // The analytics cost is zero for a free crate and the crate's price otherwise.
        DeltaDNAManager.SendCrateOpeningEvent(crateType, new VirtualCurrency(0, 0, 0, lootedBlueprints), _freeCrate ? new VirtualCurrency(0, 0, 0, null) : crate.price.GetDeltaDNAVirtualCurrency(), false);
        // The opening screen reads crateType on enable, so it is set before the push.
        crateOpening.crateType = crateType;
        MenuManager.instance.Push(MenuManager.Type.WarehouseCrateOpening);
    }

    public void OnPlayVideoButtonClick()
    {
        // The ID is kept so that only this request's success event grants a reward.
        _videoRequestID = VideoRewardManager.instance.RequestAndPlayVideo(true, DeltaDNAManager.AdReward.ClassicCrateBlueprints);
    }

    void OnVideoRewardSuccessEvent(int requestID)
    {
        if (_videoRequestID == requestID)
        {
            // The opening is recorded and the video timer reset before the button refresh, so the
            // refresh sees the new timer.
            PlayerStats.instance.AddVideoCrateOpening(crateType);

            CrateData crate = InventoryData.instance.GetCrateByType(crateType);
            crate.ResetTimeForNextVideoCrate();

            UpdateVideoButton();

            CrateLoot crateLoot = new CrateLoot(crate);
            // Uses the overload without a minimum rarity, unlike the per-slot minimums in
            // OnBuyCrate.
            Blueprint blueprint = crateLoot.lootBlueprint();

            var reward = PlayerStats.PendingReward.CreateBlueprintReward(blueprint.playerItem.ident, blueprint.quantity);
            PlayerStats.instance.pendingRewards.Add(reward);
            PlayerStats.instance.Save(false);

            DeltaDNAManager.SendAdSuccessEvent(DeltaDNAManager.AdType.VideoReward, DeltaDNAManager.AdReward.ClassicCrateBlueprints, new VirtualCurrency(0, 0, 0, new List<Blueprint>() { blueprint }));
            DeltaDNAManager.SendFreeBlueprintEvent(blueprint);

            UIPendingRewards.instance.gameObject.SetActive(true);
        }
    }
}
