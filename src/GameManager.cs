/*
 * Runs one match. Awake loads the stage, builds its missions, time limit and background, then a
 * MonsterLove state machine moves through Init, Tutorial, Play, Pause, SecondChance, Die and
 * Victory, calling the State_Enter, State_Update and State_Exit methods by name. Other code
 * reports kills, mercies and damage here, which feed streaks and combos that decay after two
 * seconds without a kill or damage. Bullet time lowers Time.timeScale and switches audio mixers,
 * and its duration counts down in real seconds during Tutorial and Play updates. Most time-scale
 * changes go through SetTimeScale so the physics step scales with game speed.
 */
using System.Collections;
using System.Collections.Generic;
using MonsterLove.StateMachine;
using UnityEngine;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Game speed during bullet time; through SetTimeScale it also makes fixedDeltaTime 0.02 * 0.1
    /// = 0.002.
    /// </summary>
    private const float BULLET_TIME_SCALE = 0.1f;
    /// <summary>
    /// Mixer transition length when bullet time starts or runs out; pause, resume and stop use a
    /// tenth of it, 0.01 seconds.
    /// </summary>
    private const float BULLET_TIME_TRANSITION_TIME = 0.1f;

    /// <summary>
    /// Each name is also the prefix of the Enter, Update and Exit methods the state machine looks
    /// up in this class.
    /// </summary>
    public enum State {
        Init,
        Tutorial,
        Play,
        Pause,
        SecondChance,
        Die,
        Victory
    }

    // Instance for static access
	public static GameManager instance = null;

    // Current stage
    public StageData stage;

    /// <summary>
    /// Difficulty in 0..1, copied from the stage in Awake; the setter clamps, so 1.3 is stored as
    /// 1.
    /// </summary>
    [Header("Stats")]
    [SerializeField]
    [Range(0.0f, 1.0f)]
    private float _difficulty;

    public float difficulty {
        get { return _difficulty; }
        set { _difficulty = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Complement of difficulty, for example 0.25 gives 0.75.
    /// </summary>
    public float difficultyInverse {
        get { return 1 - _difficulty; }
    }

    private float _elapsedPlayedTime;
    public float elapsedPlayedTime { get { return _elapsedPlayedTime; } }
	/// <summary>
	/// Seconds left on a time mission; zero means no limit is running, so Play_Update and
	/// AddMissionRemainingTime leave it alone.
	/// </summary>
	private float _missionRemainingTime;
    public float missionRemainingTime { get { return _missionRemainingTime; } }
    /// <summary>
    /// Taken from the main mission's arg1 on defuse-bomb missions, otherwise it stays 0.
    /// </summary>
    private int _targetDefusers;
    public int targetDefusers { get { return _targetDefusers; } }
    public int defusers;
	public int money;
	public int gold;

    public bool diedOnce;
	/// <summary>
	/// Die_Update slows time only once dieAnimationPlayed is true and dieTransitionPlayed is still
	/// false; Die_NextScene sets the latter after six real seconds.
	/// </summary>
	public bool dieAnimationPlayed;
	public bool dieTransitionPlayed;

    // Kills and mercies
    private List<EnemyKill> _kills = new List<EnemyKill>();
    /// <summary>
    /// Kills and mercies are only appended, so every count covers the whole match.
    /// </summary>
    private List<EnemyMercy> _mercies = new List<EnemyMercy>();

    [Header("Missions")]
    public Mission mainMission;
    public Mission subMission1;
    public Mission subMission2;

    [Header("UI")]
    public Transform pauseHUD;

    // Combos and streaks
    private float _elapsedLastDamage = 100.0f;
    /// <summary>
    /// The streak test in AddKill checks for exactly 0, which only holds until the next Play_Update
    /// adds deltaTime, so killsInARow counts kills reported in the same frame; the start value of
    /// 100 just means no recent kill.
    /// </summary>
    private float _elapsedLastKill = 100.0f;

    private int _killsInARow;
    public int killsInARow { get { return _killsInARow; } }
    private int _maxKillsInARow;
    public int maxKillsInARow { get { return _maxKillsInARow; } }

    private int _totalDamage;
    public int totalDamage { get { return _totalDamage; } }
	
	/// <summary>
	/// Kills since the last two-second gap without a kill; Play_Update clears it together with
	/// _comboDamage.
	/// </summary>
	private int _combo;
    public int maxCombo { get { return _maxCombo; } }
    private int _maxCombo;
    public int maxComboDamage { get { return _maxComboDamage; } }
    private int _maxComboDamage;
    public int combo { get { return _combo; } }
    private int _comboDamage;
    public int comboDamage { get { return _comboDamage; } }
    /// <summary>
    /// Damage since the last kill; the next kill moves it into _comboDamage, and two seconds
    /// without damage discard it.
    /// </summary>
    private int _lastComboDamage;

    // Used only for FTUE
    [HideInInspector]
    public int numShots;

    // Bullet time
    private float _lastResumedTimeScale;
    /// <summary>
    /// Real seconds of bullet time left; above zero means bullet time is active even while
    /// PauseBulletTime has restored normal speed.
    /// </summary>
    private float _bulletTimeRemaining;
    /// <summary>
    /// Decides whether the reverse sound plays when bullet time runs out by itself.
    /// </summary>
    private bool _playBulletTimeSound;

    // FSM
    private StateMachine<State> _fsm;

    // Used only for FTUE
    private bool _FTUEMidStageSent;

    /// <summary>
    /// When set before the Game scene loads, Awake plays this stage instead of the one assigned in
    /// the inspector.
    /// </summary>
    public static StageData loadingStage;

    void Awake() {
        // Single instance
        if (instance == null) {
            instance = this;

            // Every later step reads stage, so the override must come first.
            if (loadingStage != null) {
                stage = loadingStage;
            }

            // Stage difficulty
            _difficulty = stage.difficulty;

            // Finite state machine
            _fsm = StateMachine<State>.Initialize(this);
            // Init keeps IsGameStarted false until StartTutorial or StartGame changes state.
            _fsm.ChangeState(State.Init);

            // Main + sub-missions
            if (stage.IsCampaign()) {
                // Missions already completed in campaign progress come in as complete and
                // rewarded, so their reward is not granted again.
                PlayerStats.StageCampaignProgress progress = stage.GetCampaignProgress();
                mainMission = AddMissionComponent(stage.campaign.mission1, progress.mission1Completed);
                subMission1 = AddMissionComponent(stage.campaign.mission2, progress.mission2Completed);
                subMission2 = AddMissionComponent(stage.campaign.mission3, progress.mission3Completed);
            } else if (stage.IsSpecialEvent()) {
                mainMission = AddMissionComponent(stage.specialEvent.mission, false);
                // Special events have a single mission, so callers of the sub-missions must handle
                // null.
                subMission1 = null;
                subMission2 = null;
            }

            // The main mission is reopened on every run even if progress marks it done, while its
            // isRewarded keeps the stored value.
            mainMission.isComplete = false;

            // Time limit
            if (mainMission.data.isTimeMission) {
                // arg1 is the limit in seconds here, so arg1 = 90 gives 90 seconds of play time.
                _missionRemainingTime = mainMission.arg1;
            }

            // Max defusers amount
            if (mainMission.data.isDefuseBombMission) {
                _targetDefusers = mainMission.arg1;
            }

            // Instantiates parallax and level goal
            if (GameObject.FindGameObjectWithTag("Parallax") == null) {
                Instantiate(this.stage.parallax.parallax);
            }
            // The stage's goal object is created on every load and handed to EntityManager.
            EntityManager.instance.baseGoal = Instantiate(this.stage.parallax.baseGoal);

        } else if (instance != this) {
            // Destroys all duplicated instances
            Destroy(gameObject);
        }
    }

    void OnEnable() {
        DeltaDNAManager.SendScreenChangeEvent(DeltaDNAManager.Screen.Game);
    }

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

    /// <summary>
    /// Backgrounding the app during Play pauses and shows the pause HUD; other states are left as
    /// they are.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            if (_fsm.State == State.Play) {
                PauseGame();
                pauseHUD.gameObject.SetActive(true);
            }
        }
    }

	/// <summary>
	/// Time.timeScale is global and survives scene loads, so it is reset before Restart, GoHome and
	/// the death transition leave the scene.
	/// </summary>
	private void ClearAudioAndTimeScale() {
		AudioManager.instance.defaultMixer.TransitionTo(.01f);

		SetTimeScale(1.0f);
	}

    public bool IsGameStarted() {
        return _fsm.State != State.Init;
    }

    public bool IsPlayerDead() {
        return _fsm.State == State.Die;
    }

    public bool IsGameFinishedWithVictory() {
        return _fsm.State == State.Victory;
    }

    public void Restart() {
        DeltaDNAManager.SendMissionAbandonEvent();
        ClearAudioAndTimeScale();
        Loading.LoadNextScene("Game");
    }

    public void GoHome() {
        DeltaDNAManager.SendMissionAbandonEvent();
        ClearAudioAndTimeScale();
        Loading.LoadNextScene("Menu");
    }

    // Mission Component

    // Adds the specified mission as a component
    private Mission AddMissionComponent(StageMission sm, bool completed) {
        // The component type comes from the mission data, so each mission kind runs its own
        // component on this object.
        Mission mission = gameObject.AddComponent(sm.data.mission.Type) as Mission;
        mission.data = sm.data;
        mission.isComplete = completed;
        mission.isRewarded = completed;
        mission.isFailed = false;
        mission.arg1 = sm.arg1;
        mission.arg2 = sm.arg2;
        return mission;
    }

    // Adds remaining time for time-based missions
    public void AddMissionRemainingTime(float time) {
        // Only a running limit is extended; after expiry, or with no time mission, the added time
        // is dropped.
        if (_missionRemainingTime > 0) {
            _missionRemainingTime += time;
        }
    }

    // Combos & Streaks

    public int GetNumKills() {
        return _kills.Count;
    }

    /// <summary>
    /// Each of these counters scans the whole kill list, so its cost grows with kills in the match.
    /// </summary>
    public int GetNumKillsByEnemyType(Enemy.Type type) {
        int count = 0;
        for (int i = 0; i < _kills.Count; i++) {
            if (_kills[i].enemyType == type) {
                count++;
            }
        }
        return count;
    }
	
	public int GetNumKillsByVehicleType(VehicleData.Type type) {
		int count = 0;
		for (int i = 0; i < _kills.Count; i++) {
			if (_kills[i].vehicleType == type) {
				count++;
			}
		}
		return count;
	}

    public int GetNumKillsByGrenade() {
        int count = 0;
        for (int i = 0; i < _kills.Count; i++) {
            if (_kills[i].isGrenadeGun) {
                count++;
            }
        }
        return count;
    }

    // Stores a kill and computes combo/streak/etc values
    public void AddKill(EnemyKill kill) {
        _kills.Add(kill);

        // Example: two kills in one frame give killsInARow 2, and a kill a frame later starts
        // again at 1.
        if (_elapsedLastKill == 0.0f) {
            _killsInARow ++;
        } else {
            _killsInARow = 1;
		}
		_maxKillsInARow = Mathf.Max(_maxKillsInARow, _killsInARow);
        _elapsedLastKill = 0.0f;

        _combo ++;
        // Example: 30 damage then a kill gives combo 1 and comboDamage 30; 20 more damage and a
        // kill within two seconds give combo 2 and comboDamage 50.
        _comboDamage += _lastComboDamage;
        _lastComboDamage = 0;

        // A single kill is not a combo, so the maxima are only recorded from the second kill,
        // which in the example sets maxCombo 2 and maxComboDamage 50.
        if (_combo > 1) {
            _maxCombo = Mathf.Max(_maxCombo, _combo);
            _maxComboDamage = Mathf.Max(_maxComboDamage, _comboDamage);
        }
    }

    public int GetNumMercies() {
        return _mercies.Count;
    }

    public void AddMercy(EnemyMercy mercy) {
        _mercies.Add(mercy);
    }

    public void AddDamage(int damage) {
        // Damage also resets the two-second window that would otherwise discard _lastComboDamage.
        _lastComboDamage += damage;
        _elapsedLastDamage = 0.0f;

        _totalDamage += damage;
    }

    private void SetTimeScale(float timeScale) {
        Time.timeScale = timeScale;
        // Scaling the physics step keeps physics steps per game second constant, for example 0.1
        // gives 0.002; at scale 0 it becomes 0.
        Time.fixedDeltaTime = 0.02f * Time.timeScale;
    }

    public float GetBulletTimeScale() {
        return BULLET_TIME_SCALE;
    }

    public bool IsBulletTimeEnabled() {
        return _bulletTimeRemaining > 0.0f;
    }

    /// <summary>
    /// A running bullet time is extended to the longer duration, not summed: 1.5 s left and a
    /// request of 1 s keep 1.5, and a request of 3 s gives 3.
    /// </summary>
    public void EnableBulletTime(float duration, bool playEffects = false) {
        if (IsBulletTimeEnabled()) {
            _bulletTimeRemaining = Mathf.Max(_bulletTimeRemaining, duration);
        } else {
            _bulletTimeRemaining = duration;

            // Time scaling
            SetTimeScale(BULLET_TIME_SCALE);
            AudioManager.instance.bulletTimeMixer.TransitionTo(BULLET_TIME_TRANSITION_TIME);

            // Time effects
            _playBulletTimeSound = playEffects;
            if (playEffects) {
                AudioManager.instance.guiSource.PlayOneShot(AudioManager.instance.audioClipBulletTime);
                EventManager.instance.onBulletTimeEffects.Invoke();
            }
        }
    }

    /// <summary>
    /// Returns to normal speed but keeps the remaining duration, which still counts down in real
    /// time; ResumeBulletTime reapplies the slow scale if any is left.
    /// </summary>
    public void PauseBulletTime() {
        if (IsBulletTimeEnabled()) {
            // Time scaling
            SetTimeScale(1.0f);
            AudioManager.instance.defaultMixer.TransitionTo(BULLET_TIME_TRANSITION_TIME / 10.0f);
        }
    }

    public void ResumeBulletTime() {
        if (IsBulletTimeEnabled()) {
            // Time scaling
            SetTimeScale(BULLET_TIME_SCALE);
            AudioManager.instance.bulletTimeMixer.TransitionTo(BULLET_TIME_TRANSITION_TIME / 10.0f);
        }
    }

    /// <summary>
    /// Ends bullet time at once without the reverse sound that plays when it runs out.
    /// </summary>
    public void StopBulletTime() {
        if (IsBulletTimeEnabled()) {
            _bulletTimeRemaining = 0.0f;

            // Time scaling
            SetTimeScale(1.0f);
            AudioManager.instance.defaultMixer.TransitionTo(BULLET_TIME_TRANSITION_TIME / 10.0f);
        }
    }

    public void StartTutorial() {
        EventManager.instance.onTutorialStart.Invoke();
        _fsm.ChangeState(State.Tutorial);
        DeltaDNAManager.SendFTUE("Tutorial_Start");
    }

    public bool IsPlayingTutorial() {
        return _fsm.State == State.Tutorial;
    }

    public void StartGame() {
        EventManager.instance.onGameStart.Invoke();
        _fsm.ChangeState(State.Play);
        // FTUE level events are sent only for region 1 campaign stages.
        if (stage.IsCampaign() && stage.campaign.region == 1) {
            DeltaDNAManager.SendFTUELevelStart(stage.campaign.order);
        }
    }

    public void PauseGame() {
        DeltaDNAManager.SendScreenChangeEvent(DeltaDNAManager.Screen.PauseGame);
        _fsm.ChangeState(State.Pause);
    }

    /// <summary>
    /// Returns to whatever state was paused, so a tutorial resumes as tutorial; calls outside Pause
    /// are ignored.
    /// </summary>
    public void ResumeGame() {
        if (_fsm.State == State.Pause) {
            DeltaDNAManager.SendScreenChangeEvent(DeltaDNAManager.Screen.Game);
            _fsm.ChangeState(_fsm.LastState);
        }
    }

    public void SecondChance() {
        _fsm.ChangeState(State.SecondChance);
    }

    public void Die() {
        _fsm.ChangeState(State.Die);
    }

    public void Reborn() {
        _fsm.ChangeState(State.Play);
    }

    public void Victory() {
        EventManager.instance.onGameVictory.Invoke();
        _fsm.ChangeState(State.Victory);
        if (stage.IsCampaign() && stage.campaign.region == 1) {
            DeltaDNAManager.SendFTUELevelCompleted(stage.campaign.order);
        }
    }

    public State GetCurrentState() {
        return _fsm.State;
    }

    public State GetLastState() {
        return _fsm.LastState;
    }

    void Init_Update() {}

    /// <summary>
    /// The EnemyManager component is disabled for the tutorial and enabled again in Tutorial_Exit.
    /// </summary>
    void Tutorial_Enter() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        AudioManager.PlayGameMusic(stage.music);

        EnemyManager.instance.enabled = false;

        CanvasHUD.GetHUD().CreateTutorial(stage.tutorial);
    }

    void Tutorial_Update() {
        if (IsBulletTimeEnabled()) {
            // Counting down in unscaled time makes the duration real seconds: 1 s of bullet time
            // lasts 1 real second, not 10 at scale 0.1.
            _bulletTimeRemaining = Mathf.Max(0.0f, _bulletTimeRemaining - Time.unscaledDeltaTime);
            if (_bulletTimeRemaining == 0.0f) {
                // Time scaling
                SetTimeScale(1.0f);
                AudioManager.instance.defaultMixer.TransitionTo(BULLET_TIME_TRANSITION_TIME);

                // Time effects
                if (_playBulletTimeSound) {
                    AudioManager.instance.guiSource.PlayOneShot(AudioManager.instance.audioClipBulletTimeReverse);
                }
            }
        }
    }

    void Tutorial_Exit() {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        EnemyManager.instance.enabled = true;
    }

    /// <summary>
    /// Entering Play reapplies speed and mixer from the bullet-time state, which also undoes the
    /// slowdown left by SecondChance after Reborn.
    /// </summary>
    void Play_Enter() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        AudioManager.PlayGameMusic(stage.music);

        if (IsBulletTimeEnabled()) {
            // Time scaling
            SetTimeScale(BULLET_TIME_SCALE);
            AudioManager.instance.bulletTimeMixer.TransitionTo(BULLET_TIME_TRANSITION_TIME / 10.0f);
        } else {
            // Time scaling
            SetTimeScale(1.0f);
            AudioManager.instance.defaultMixer.TransitionTo(BULLET_TIME_TRANSITION_TIME / 10.0f);
        }
    }

    void Play_Update() {
        // At scale 0 nothing here advances: played time, mission time, bullet time and combo
        // windows all stay frozen.
        if (Time.timeScale == 0.0f) {
            return;
        }

        // Scaled time, so during bullet time played time grows at a tenth of real time.
        _elapsedPlayedTime += Time.deltaTime;

        // Remaining mission time
        if (_missionRemainingTime > 0.0f) {
			// Clamping at 0 makes expiry fire once, since later frames fail the check above.
			_missionRemainingTime = Mathf.Max(0.0f, _missionRemainingTime - Time.deltaTime);
			if (_missionRemainingTime == 0.0f) {
				EventManager.instance.onMissionTimeExpired.Invoke();
				
				// On a complete-on-time mission, expiry spawns a PlaneDoomsday enemy.
				if (this.mainMission.data.mission.Type == typeof(MissionCompleteStageOnTime)) {
					EnemyManager.instance.InstantiateEnemy(Enemy.Type.PlaneDoomsday, null);
				}
			}
        }

        // Bullet-time remaining effective time
        if (IsBulletTimeEnabled()) {
            _bulletTimeRemaining = Mathf.Max(0.0f, _bulletTimeRemaining - Time.unscaledDeltaTime);
            if (_bulletTimeRemaining == 0.0f) {
                // Time scaling
                SetTimeScale(1.0f);
                AudioManager.instance.defaultMixer.TransitionTo(BULLET_TIME_TRANSITION_TIME);

                // Time effects
                if (_playBulletTimeSound) {
                    AudioManager.instance.guiSource.PlayOneShot(AudioManager.instance.audioClipBulletTimeReverse);
                }
            }
        }

        // Combos & streak
        _elapsedLastDamage += Time.deltaTime;
        if (_elapsedLastDamage >= 2.0f) {
            _lastComboDamage = 0;
        }
        _elapsedLastKill += Time.deltaTime;
        if (_elapsedLastKill >= 2.0f) {
            _combo = 0;
            _comboDamage = 0;
        }

        // Sends FTUE level mid event
        if (stage.IsCampaign() && stage.campaign.region == 1 && !_FTUEMidStageSent) {
            // Sent once per match when a boss is at half health or less, or half the squadrons are
            // cleared; for example 3 of 6 gives 0.5 and sends.
            bool mid = false;
            StageMission sm = stage.GetMainMission();
            if (sm.data.isBossMission) {
                mid = EnemyManager.instance.bossHealthPercentage <= 0.5f;
            } else {
                mid = (float)EnemyManager.instance.numSquadronsCleared / (float)EnemyManager.instance.numSquadrons >= 0.5f;
            }
            if (mid) {
                DeltaDNAManager.SendFTUELevelMid(stage.campaign.order);
                _FTUEMidStageSent = true;
            }
        }
    }

    void Play_Exit() {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    void Pause_Enter() {
        AudioManager.instance.pausedMixer.TransitionTo(.01f);

        // Stores the speed at pause, for example 0.1 during bullet time, so Pause_Exit restores it
        // instead of forcing 1.
        _lastResumedTimeScale = Time.timeScale;
        SetTimeScale(0.0f);
    }

    void Pause_Exit() {
        SetTimeScale(_lastResumedTimeScale);
    }

	void Loading_Enter() {
		AudioManager.instance.defaultMixer.TransitionTo(.01f);
		SetTimeScale(1);
		
		Loading.LoadNextScene("Game");
    }

    void SecondChance_Enter() {
        // Stopping bullet time first means the slowdown below starts from scale 1 and Reborn
        // enters Play at normal speed.
        GameManager.instance.StopBulletTime();

        AudioManager.instance.pausedMixer.TransitionTo(1);
    }

    void SecondChance_Update() {
        if (Time.timeScale > 0) {
            // deltaTime already includes timeScale, so dividing by it makes the step about 0.85
            // per real second: from 1 the game stops in about 1.2 real seconds.
            SetTimeScale(Mathf.MoveTowards(Time.timeScale, 0.0f, 0.85f * Time.deltaTime / Time.timeScale));
        }
    }

    void SecondChance_Exit() {}

    /// <summary>
    /// Speed goes back to 1 so the death animation plays at normal speed before Die_Update slows
    /// it.
    /// </summary>
    void Die_Enter() {
        AudioManager.PlayMusic(AudioManager.instance.audioClipMusicFail, false);
        StopBulletTime();
		
		AudioManager.instance.defaultMixer.TransitionTo(.01f);
		SetTimeScale(1);
        StartCoroutine(Die_NextScene());
    }

    void Die_Update() {
        // The first slowed frame runs at exactly 1, so the mixer switch happens once; time then
        // drops by 1 per real second, reaching 0 after one second.
        if (!dieTransitionPlayed && dieAnimationPlayed) {
            if (Time.timeScale == 1.0f) {
                AudioManager.instance.pausedMixer.TransitionTo(1);
            }
            // This writes Time.timeScale directly, so fixedDeltaTime stays where Die_Enter left
            // it.
            Time.timeScale = Mathf.Max(0.0f, Time.timeScale - Time.unscaledDeltaTime * 1.0f);
        }
    }
	
	IEnumerator Die_NextScene() {
		// A realtime wait still finishes after Die_Update has brought the time scale to 0.
		yield return new WaitForSecondsRealtime(6.0f);
        dieTransitionPlayed = true;
        DeltaDNAManager.SendMissionFailedEvent();

        // Tells the menu scene which screen and stage or event to open after the failure.
        if (stage.IsCampaign()) {
            MenuManager.welcomeMenu = MenuManager.Type.Campaign;
            UICampaign.welcomeStage = stage;
        } else if (stage.IsSpecialEvent()) {
            MenuManager.welcomeMenu = MenuManager.Type.Events;
            UIEvents.welcomeEvent = stage.specialEvent.specialEvent;
        }

		ClearAudioAndTimeScale();
		Loading.LoadNextScene("Menu");
		yield return null;
	}
	
    void Victory_Enter() {
        AudioManager.PlayMusic(AudioManager.instance.audioClipMusicVictory, false);
        // Victory stops bullet time and restores normal speed and the default mixer, the same as
        // death, but without a scene change.
        StopBulletTime();
		
		AudioManager.instance.defaultMixer.TransitionTo(.01f);
		SetTimeScale(1);
    }
}
