/*
 * Pop-up that hands out pending gold, money and energy rewards one at a time. On enable it copies
 * them into a local queue, gold first, and shows the first. Each claim removes the head from the
 * queue and from the player's pending rewards, adds the currency, hides the graphics and shows the
 * next half a second later. An empty queue hides the panel and raises onCurrencyRewardPanelClosed.
 * IsCurrencyRewardPending tells callers beforehand whether any such reward waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICurrencyRewardPanel : MonoBehaviour
{
    public Image glowStar1;
    public Image glowStar2;
    public Image glowText;
    public Image rewardIcon;
    public Text rewardQuantityText;
    public Transform rewardFlash;
    public Transform graphicsRoot;

    public AudioClip audioClipShow;
    public AudioClip audioClipClaim;

    public CanvasAnimation popupAnimation;

    /// <summary>
    /// Local queue; index 0 is the reward on screen.
    /// </summary>
    private List<PlayerStats.PendingReward> _currencyRewards = new List<PlayerStats.PendingReward>();

    public static bool IsCurrencyRewardPending()
    {
        PlayerStats pStats = PlayerStats.instance;
        List<PlayerStats.PendingReward> goldRewards = pStats.GetCurrencyPendingRewards(CurrencyData.Type.Gold);
        List<PlayerStats.PendingReward> moneyRewards = pStats.GetCurrencyPendingRewards(CurrencyData.Type.Money);
        List<PlayerStats.PendingReward> energyRewards = pStats.GetCurrencyPendingRewards(CurrencyData.Type.Energy);

        return goldRewards.Count > 0 || moneyRewards.Count > 0 || energyRewards.Count > 0;
    }

    void OnEnable()
    {
        PlayerStats pStats = PlayerStats.instance;
        _currencyRewards.Clear();
        _currencyRewards.AddRange(pStats.GetCurrencyPendingRewards(CurrencyData.Type.Gold));
        _currencyRewards.AddRange(pStats.GetCurrencyPendingRewards(CurrencyData.Type.Money));
        _currencyRewards.AddRange(pStats.GetCurrencyPendingRewards(CurrencyData.Type.Energy));

        ShowNextReward();
    }

    void ShowNextReward()
    {
        // An empty queue, even right on enable, closes the panel at once.
        if (_currencyRewards.Count > 0)
        {
            graphicsRoot.gameObject.SetActive(true);

            var reward = _currencyRewards[0];
            var currency = InventoryData.instance.GetCurrencyByType(reward.currencyType);

            rewardQuantityText.text = currency.GetLocalizedName() + " " + reward.quantity.ToString();
            rewardIcon.sprite = currency.card;
            rewardIcon.material = null;

            // Glows and text take the currency's color but keep their own alpha, so faded parts
            // stay faded.
            Color c = currency.color;
            glowStar1.color = new Color(c.r, c.g, c.b, glowStar1.color.a);
            glowStar2.color = new Color(c.r, c.g, c.b, glowStar2.color.a);
            glowText.color = new Color(c.r, c.g, c.b, glowText.color.a);
            rewardQuantityText.color = new Color(c.r, c.g, c.b, rewardQuantityText.color.a);

            popupAnimation.isActive = true;
            popupAnimation.Play();
            AudioManager.instance.guiSource.PlayOneShot(audioClipShow);
        }
        else
        {
            gameObject.SetActive(false);
            EventManager.instance.onCurrencyRewardPanelClosed.Invoke();
        }
    }

    public void OnClickButtonClaim()
    {
        // Needs a non-empty queue; indexing an empty list throws.
        var reward = _currencyRewards[0];
        _currencyRewards.RemoveAt(0);

        PlayerStats.instance.pendingRewards.Remove(reward);
        CurrencyManager.instance.AddCurrency(reward.currencyType, reward.quantity);

        AudioManager.instance.guiSource.PlayOneShot(audioClipClaim);

        rewardFlash.gameObject.SetActive(true);
        graphicsRoot.gameObject.SetActive(false);

        // The flash stays up while the graphics are hidden until ShowNextReward runs 0.5 seconds
        // later.
        StartCoroutine(ShowNextRewardCoroutine());
    }

    IEnumerator ShowNextRewardCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        ShowNextReward();
    }
}
