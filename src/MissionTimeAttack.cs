/*
 * Fails once elapsed play time reaches arg1 seconds, and completes at victory if it has not
 * failed. Progress shows the remaining whole seconds plus the first letter of the localized
 * seconds word.
 */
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
        isComplete |= !isFailed;
    }

    private void Start()
    {
        _seconds = arg1;
    }

    private void Update()
    {
        GameManager gameManager = GameManager.instance;
        // Clamped at zero. For example, a 60 s limit after 57.3 s leaves 2.7, which the ceiling
        // below shows as 3.
        float remainingTime = Mathf.Max(0f, _seconds-gameManager.elapsedPlayedTime);
        
        // Reaching exactly zero counts as failure, so a victory in that same frame stays failed.
        isFailed |= remainingTime <= 0f;

        string secondsUnit = SmartLocalization.LanguageManager.Instance.GetTextValue("TimeSeconds");

        // A missing or empty localization gives no unit suffix and avoids calling Substring on it.
        if(secondsUnit != null && secondsUnit.Length > 0)
        {
            secondsUnit = secondsUnit.Substring(0, 1);
        }
        else
        {
            secondsUnit = string.Empty;
        }

        _progressionText = string.Format(": {0}{1}", (int)Mathf.Ceil(remainingTime), secondsUnit);
    }
}
