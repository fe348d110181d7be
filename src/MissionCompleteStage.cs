/*
 * Completes once the remaining enemy count is zero and no enemies are left in the scene.
 */
using UnityEngine;

public class MissionCompleteStage : Mission
{
    private void Update()
    {
        int numRemainingEnemies = EnemyManager.instance.GetNumRemainingEnemies();
        int numEnemiesInScene = EnemyManager.instance.GetEnemiesInScene().Length;

        isComplete |= numRemainingEnemies == 0 && numEnemiesInScene == 0;
    }
}
