/*
 * Completes when all enemies are gone while missionRemainingTime is still above zero. It fails if
 * the time runs out first. Because isComplete latches, a later timeout cannot fail a finished
 * mission.
 */
using UnityEngine;

public class MissionCompleteStageOnTime : Mission
{
    private void Start()
    {
    }

    private void Update()
    {
        GameManager gameManager = GameManager.instance;
        int numRemainingEnemies = EnemyManager.instance.GetNumRemainingEnemies();
        int numEnemiesInScene = EnemyManager.instance.GetEnemiesInScene().Length;
        bool isMissionTimeOver = gameManager.missionRemainingTime <= 0;

        isComplete |= numRemainingEnemies == 0 && numEnemiesInScene == 0 && !isMissionTimeOver;
        isFailed |= !isComplete && isMissionTimeOver;
    }
}
