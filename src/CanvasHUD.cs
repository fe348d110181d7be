/*
 * Central HUD canvas that keeps player controls hidden until either the tutorial finishes or the
 * game starts, then reveals them. It also announces how many enemy squadrons remain through the
 * message entry. Other code reaches it through GetHUD, which looks it up by tag on each call.
 * Whether the timer and defuser counters can appear is decided once in Start from the mission
 * settings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SmartLocalization;

public class CanvasHUD : MonoBehaviour
{
    public UIHeader header;
    public PlayerStatsHUD playerStats;
    public GrenadeButtonHUD grenadeButton;
    public MissionRemainingTimeHUD missionRemainingTime;
    public MissionRemainingDefusersHUD missionRemainingDefusers;
    public MessageEntryHUD messageEntry;
    public Button pauseButton;
    public Transform secondaryMission;
    public SpecialActionButtonHUD specialActionButton;
    public SecondChanceHUD secondChanceHUD;
	public VictoryHUD victoryHUD;

    private bool _showRemainingTime;
    private bool _showRemainingDefusers;

    public static CanvasHUD GetHUD()
    {
        // Searches the scene by tag on every call without caching; if no object has the tag,
        // FindWithTag returns null and the GetComponent call fails.
        return GameObject.FindWithTag("HUDCanvas").GetComponent<CanvasHUD>();
    }

    void Start()
    {
        // Activates the header and immediately deactivates it again, so it ends up hidden after
        // having been active once.
        header.gameObject.SetActive(true);
        header.gameObject.SetActive(false);

        // These flags are set only here, so the timer and defuser widgets stay hidden for a
        // mission whose limit or target is zero, even after controls are enabled.
        _showRemainingTime = GameManager.instance.missionRemainingTime > 0;
        _showRemainingDefusers = GameManager.instance.targetDefusers > 0;

        // disable these player stats by default
        EnablePlayerControls(false);
    }

    void EnablePlayerControls(bool enable)
    {
        playerStats.gameObject.SetActive(enable);
        grenadeButton.gameObject.SetActive(enable);
        pauseButton.gameObject.SetActive(enable);
        // The secondary mission panel also needs both sub-missions to be set.
        secondaryMission.gameObject.SetActive(enable && GameManager.instance.subMission1 != null && GameManager.instance.subMission2 != null);

        missionRemainingTime.gameObject.SetActive(enable && _showRemainingTime);
        missionRemainingDefusers.gameObject.SetActive(enable && _showRemainingDefusers);
    }

    public void CreateTutorial(TutorialHUD tutorialPrefab)
    {
        TutorialHUD tutorial = Instantiate(tutorialPrefab);
        tutorial.transform.SetParent(transform, false);
    }

    void OnEnable()
    {
        EventManager.instance.onTutorialFinish.AddListener(OnTutorialFinished);
        EventManager.instance.onGameStart.AddListener(OnGameStart);
        EventManager.instance.onEnemySquadronCleared.AddListener(OnEnemySquadronCleared);
    }

    void OnDisable()
    {
        EventManager.instance.onTutorialFinish.RemoveListener(OnTutorialFinished);
        EventManager.instance.onGameStart.RemoveListener(OnGameStart);
        EventManager.instance.onEnemySquadronCleared.RemoveListener(OnEnemySquadronCleared);
    }

    void OnTutorialFinished()
    {
        EnablePlayerControls(true);
    }

    void OnGameStart()
    {
        EnablePlayerControls(true);
    }

    void OnEnemySquadronCleared()
    {
        // Example: with 4 squadrons and 1 cleared, the localized text shows a white "3". When the
        // last squadron is cleared, nothing is shown.
        int squadrons = EnemyManager.instance.numSquadrons;
        int squadronsCleared = EnemyManager.instance.numSquadronsCleared;

        // don't show it if there's a boss only
        if (squadrons > 1)
        {
            if (squadronsCleared < squadrons)
            {
                string remaining = ColorConverter.TagStringWithColor((squadrons - squadronsCleared).ToString(), Color.white);
                string message = string.Format(LanguageManager.Instance.GetTextValue("EnemySquadronCleared"), remaining);
                messageEntry.Show(message);
            }
        }
    }
}
