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
    public Image[] stars;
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
            bool[] completed = new bool[] { progress.mission1Completed, progress.mission2Completed, progress.mission3Completed };
            for (int i = 0; i < stars.Length && i < completed.Length; i++)
            {
                stars[i].sprite = completed[i] ? starOnSprite : starOffSprite;
            }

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
