/*
 * Completes when kills made by grenade reach arg1. Progress shows ": kills/target" and completion
 * stays latched once it is met.
 */
using UnityEngine;

public class MissionKillEnemiesByGrenade : Mission
{
    private int _numKills;
    
    private void Start()
    {
        _numKills = arg1;
    }
    
    private void Update()
    {
        GameManager gameManager = GameManager.instance;
        int numKills = gameManager.GetNumKillsByGrenade();
        isComplete |= numKills >= _numKills;
        _progressionText = string.Format(": {0}/{1}", numKills, _numKills);
    }
}
