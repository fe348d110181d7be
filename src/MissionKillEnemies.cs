/*
 * Completes when the game's kill count reaches arg1. Progress shows ": kills/target" and
 * completion latches once met.
 */
using UnityEngine;

public class MissionKillEnemies : Mission
{
    private int _numKills;
    
    private void Start()
    {
        _numKills = arg1;
    }
    
    private void Update()
    {
        GameManager gameManager = GameManager.instance;
        int numKills = gameManager.GetNumKills();
        isComplete |= numKills >= _numKills;
        _progressionText = string.Format(": {0}/{1}", numKills, _numKills);
    }
}
