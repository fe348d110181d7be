/*
 * Row for one stage mission, showing its text, its reward icons and how it looks when complete.
 * Setting mission, or enabling the row, rebuilds the reward list from scratch. That list holds
 * experience, a currency prize and a blueprint, each added only when its quantity is positive.
 * SetComplete is separate and changes only visibility, the star sprite and the text alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMissionRow : MonoBehaviour
{
    private StageMission _mission;
    public Sprite starOnSprite;
    public Sprite starOffSprite;
    public Image starImage;
    public Text missionText;
    public Transform rewardsContainer;
    public Transform background;
    public UICurrencyPrice missionRewardPrefab;
    public UIPackShopRow blueprintRewardPrefab;

    public StageMission mission
    {
        get
        {
            return this._mission;
        }

        set
        {
            this._mission = value;
            UpdateInfo();
        }
    }

    void OnEnable()
    {
        UpdateInfo();
    }

    void UpdateInfo()
    {
        // Cleared first, because both the setter and OnEnable rebuild the list and icons would
        // otherwise pile up.
        this.rewardsContainer.DestroyChildren();

        // Without a mission or its data the rewards stay empty and the text keeps its old value.
        if (this.mission != null && this.mission.data != null)
        {
            this.missionText.text = this.mission.data.GetText(this.mission.arg1, this.mission.arg2);

            if (this.mission.experience > 0)
            {
                UICurrencyPrice reward = Instantiate(this.missionRewardPrefab);
                reward.price = new CurrencyPrice(CurrencyData.Type.Experience, this.mission.experience);
                reward.transform.SetParent(this.rewardsContainer.transform, false);
            }

            if (this.mission.prize != null && this.mission.prize.quantity > 0)
            {
                UICurrencyPrice reward = Instantiate(this.missionRewardPrefab);
                reward.price = this.mission.prize;
                reward.transform.SetParent(this.rewardsContainer.transform, false);
            }

            if (this.mission.blueprintItem != null && this.mission.blueprintQuantity > 0)
            {
                UIPackShopRow reward = Instantiate(this.blueprintRewardPrefab);
                // Blueprint rewards reuse the pack row prefab, with its normal button tint made
                // transparent.
                reward.DisableNormalBackgroundColor();
                reward.blueprint = Blueprint.CreatePlayerItemBlueprint(this.mission.blueprintItem, this.mission.blueprintQuantity);
                reward.transform.SetParent(this.rewardsContainer.transform, false);
            }
        }
    }

    /// <summary>
    /// A complete mission hides the background and rewards, lights the star and halves the text
    /// alpha; false restores all of these.
    /// </summary>
    public void SetComplete(bool complete)
    {
        this.background.gameObject.SetActive(!complete);
        this.rewardsContainer.gameObject.SetActive(!complete);
        this.starImage.sprite = (complete) ? this.starOnSprite : this.starOffSprite;

        Color textColor = this.missionText.color;
        textColor.a = (complete) ? 0.5f : 1;
        this.missionText.color = textColor;
    }
}
