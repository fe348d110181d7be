/*
 * Keeps one crate's entry in the warehouse selection up to date. While enabled, a coroutine polls
 * the crate every tenth of a second, toggles the free-crate and video-crate badges or their
 * countdowns, and sets the displayed price. Enabling copies the crate's unlock level to the lock
 * overlay and starts polling; disabling stops it.
 */
using System;
using System.Collections;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UIWarehouseCrateSelection : MonoBehaviour
{
    public CrateData.Type crateType;
    public UICurrencyPrice price;
    public Transform freeRoot;
    public Transform nextFreeRoot;
    public Text nextFreeText;
    public Transform videoRoot;
    public Transform nextVideoRoot;
    public Text nextVideoText;
    public UILockedByLevel locked;

    /// <summary>
    /// Handle of the running poll, kept so OnDisable can stop it; null when none is running.
    /// </summary>
    private Coroutine remainingTimeCoroutine;

    private void OnEnable()
    {
        locked.unlockLevel = InventoryData.instance.GetCrateByType(crateType).playerLevelToUnlock;
        remainingTimeCoroutine = StartCoroutine(RemainingTimeCoroutine());
    }

    private void OnDisable()
    {
        if (remainingTimeCoroutine != null)
        {
            StopCoroutine(remainingTimeCoroutine);
            remainingTimeCoroutine = null;
        }
    }

    private IEnumerator RemainingTimeCoroutine()
    {
        // The crate is looked up once per enable, not once per tick.
        CrateData crate = InventoryData.instance.GetCrateByType(crateType);
        while (true)
        {
            // Called on every tick before any crate timer is read.
            PlayerStats.instance.CheckResetCrateOpenings();
            bool unlocked = crate.IsUnlocked();
            bool freeCrate = false;
            if (unlocked && crate.freeCrateIntervalInMinutes > 0)
            {
                TimeSpan remainingFree = crate.GetRemainingTimeForNextFreeCrate();
                if (remainingFree.TotalSeconds <= 0.0)
                {
                    freeCrate = true;
                }
                if (freeCrate)
                {
                    nextFreeRoot.gameObject.SetActive(false);
                    freeRoot.gameObject.SetActive(true);
                    // A ready free crate shows a zero price in the crate's own currency.
                    price.price = new CurrencyPrice(crate.price.currency, 0);
                }
                else
                {
                    nextFreeRoot.gameObject.SetActive(true);
                    freeRoot.gameObject.SetActive(false);
                    // Rebuilding the TimeSpan from hours, minutes and seconds drops fractional
                    // seconds, so the label reads like 01:05:09.
                    nextFreeText.text = LanguageManager.Instance.GetTextValue("CrateNextFree") + ": " + new TimeSpan(remainingFree.Hours, remainingFree.Minutes, remainingFree.Seconds);
                    price.price = crate.price;
                }
            }
            else
            {
                // Locked crates, and crates without a free interval, show neither free badge and
                // keep the normal price.
                freeRoot.gameObject.SetActive(false);
                nextFreeRoot.gameObject.SetActive(false);
                price.price = crate.price;
            }
            // A ready free crate takes precedence, so the video badges stay hidden while it is
            // offered.
            if (unlocked && crate.videoCrateIntervalInMinutes > 0 && !freeCrate)
            {
                bool videoCrate = false;
                TimeSpan remainingVideo = crate.GetRemainingTimeForNextVideoCrate();
                if (remainingVideo.TotalSeconds <= 0.0)
                {
                    videoCrate = true;
                }
                if (videoCrate)
                {
                    nextVideoRoot.gameObject.SetActive(false);
                    videoRoot.gameObject.SetActive(true);
                }
                else
                {
                    nextVideoRoot.gameObject.SetActive(true);
                    videoRoot.gameObject.SetActive(false);
                    nextVideoText.text = LanguageManager.Instance.GetTextValue("CrateNextVideo") + ": " + new TimeSpan(remainingVideo.Hours, remainingVideo.Minutes, remainingVideo.Seconds);
                }
            }
            else
            {
                videoRoot.gameObject.SetActive(false);
                nextVideoRoot.gameObject.SetActive(false);
            }
            // Polling every 0.1 seconds keeps the countdown text current without doing work every
            // frame.
            yield return new WaitForSeconds(0.1f);
        }
    }
}
