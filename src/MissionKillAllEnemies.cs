/*
 * Fails as soon as any mercy is counted. Otherwise it completes when all enemies are gone. The
 * fail test runs first so both cannot latch in the same frame.
 */
using UnityEngine;

public class MissionKillAllEnemies : Mission
{
    private void Update()
    {
        GameManager gameManager = GameManager.instance;
        EnemyManager enemyManager = EnemyManager.instance;

        isFailed |= gameManager.GetNumMercies() > 0;
        isComplete |= !isFailed && enemyManager.GetNumRemainingEnemies() == 0 && enemyManager.GetEnemiesInScene().Length == 0;
    }
}
