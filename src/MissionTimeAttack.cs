using UnityEngine;

public class MissionTimeAttack : Mission
{
    private int _seconds;

    private void OnEnable()
    {
        EventManager.instance.onGameVictory.AddListener(OnGameVictory);
    }
    
    private void OnDisable()
    {
        EventManager.instance.onGameVictory.RemoveListener(OnGameVictory);
    }
    
    private void OnGameVictory()
    {
        // Victory completes the mission only if time had not run out first.
        isComplete |= !isFailed;
    }

    private void Start()
    {
        _seconds = arg1;
    }

    private void Update()
    {
        GameManager gameManager = GameManager.instance;
        // Remaining seconds, clamped at zero. With a 60 s limit after 45.2 s played, it shows 15.
        float timeSpent = Mathf.Max(0f, _seconds-gameManager.elapsedPlayedTime);
        
        isFailed |= timeSpent <= 0f;

        string s = SmartLocalization.LanguageManager.Instance.GetTextValue("TimeSeconds");

        if(s != null && s.Length > 0)
        {
            // Only the first letter of the localized seconds word is shown as the unit.
            s = s.Substring(0, 1);
        }
        else
        {
            s = string.Empty;
        }

        _progressionText = string.Format(": {0}{1}", (int)Mathf.Ceil(timeSpent), s);
    }
}
