/*
 * Completes when the game's best run of consecutive kills reaches arg1. It sets no progress text.
 */
using UnityEngine;

public class MissionKillEnemiesInARow : Mission
{
    private int _killsInARow;
    
    private void Start()
    {
        _killsInARow = arg1;
    }
    
    private void Update()
    {
        isComplete |= GameManager.instance.maxKillsInARow >= _killsInARow;
    }
}
