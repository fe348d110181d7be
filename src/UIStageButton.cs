using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Campaign stage button: its number, one star per completed mission, and a lock that makes it
/// unpressable. Pressing it selects the stage.
/// </summary>
public class UIStageButton : MonoBehaviour
{
    public StageData stage;
    public bool locked;

    public Button button;
    public Text textStageNumber;
    public Image star1;
    public Image star2;
    public Image star3;
    public Sprite starOnSprite;
    public Sprite starOffSprite;
    public Transform lockedRoot;

    private bool _initialized;

    /// <summary>
    /// Drawn at Start, after the creator has set stage and locked; later enables redraw it.
    /// </summary>
    void Start()
    {
        _initialized = true;
        UpdateInfo();
    }

    void OnEnable()
    {
        if (_initialized) UpdateInfo();
    }

    void UpdateInfo()
    {
        if (stage != null)
        {
            textStageNumber.text = stage.campaign.order.ToString();

            PlayerStats.StageCampaignProgress progress = stage.GetCampaignProgress();
            star1.sprite = progress.mission1Completed ? starOnSprite : starOffSprite;
            star2.sprite = progress.mission2Completed ? starOnSprite : starOffSprite;
            star3.sprite = progress.mission3Completed ? starOnSprite : starOffSprite;

            button.interactable = !locked;
            lockedRoot.gameObject.SetActive(locked);
        }
    }

    public void OnClick()
    {
        if (!locked)
        {
            EventManager.instance.onStageSelected.Invoke(stage);
        }
    }
}
