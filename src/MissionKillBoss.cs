/*
 * Completes when both the remaining enemy count and the scene's enemy list are zero, the same test
 * as MissionCompleteStage.
 */
using UnityEngine;

public class MissionKillBoss : Mission
{
    private void Update()
    {
        int numRemainingEnemies = EnemyManager.instance.GetNumRemainingEnemies();
        int numEnemiesInScene = EnemyManager.instance.GetEnemiesInScene().Length;

        isComplete |= numRemainingEnemies == 0 && numEnemiesInScene == 0;
    }
}
