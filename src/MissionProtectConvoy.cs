/*
 * Spawns the convoy prefab on start and completes when the remaining enemy count and the scene's
 * enemy list are both zero. Nothing here sets a failure.
 */
using UnityEngine;

public class MissionProtectConvoy : Mission
{
    private void Start()
    {
        Instantiate(EntityManager.instance.convoy);
    }

    private void Update()
    {
        int numRemainingEnemies = EnemyManager.instance.GetNumRemainingEnemies();
        int numEnemiesInScene = EnemyManager.instance.GetEnemiesInScene().Length;

        isComplete |= numRemainingEnemies == 0 && numEnemiesInScene == 0;
    }
}
