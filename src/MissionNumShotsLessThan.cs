/*
 * Fails as soon as the shots fired exceed arg1. It completes at victory if it has not failed.
 * Progress shows ": shots/limit". For example, with a limit of 10, 10 shots still pass and 11
 * fail.
 */
using UnityEngine;

public class MissionNumShotsLessThan : Mission
{
    private int _numShots;
    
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
        _numShots = arg1;
    }

    private void Update()
    {
        int numShots = GameManager.instance.numShots;
        _progressionText = string.Format(": {0}/{1}", numShots, _numShots);
        isFailed |= (GameManager.instance.numShots > _numShots);
    }
}
