/*
 * Needs the stage cleared with at least arg1 defusers collected. It shows ": collected/required"
 * and sets _showBaseGoalOnFail.
 */
using UnityEngine;

public class MissionCompleteStageWithDefusers : Mission
{
    int _numDefusers;

    private void Start()
    {
        _numDefusers = arg1;
        _showBaseGoalOnFail = true;
    }
    
    private void Update()
    {
        GameManager gameManager = GameManager.instance;
        int numRemainingEnemies = EnemyManager.instance.GetNumRemainingEnemies();
        int numEnemiesInScene = EnemyManager.instance.GetEnemiesInScene().Length;
        int numDefusers = EntityManager.instance.GetItemDefusersInScene().Length;
        
        isComplete |= numRemainingEnemies == 0 && numEnemiesInScene == 0 && gameManager.defusers >= _numDefusers;
        // Failure waits until the enemies are gone and no defuser items are left in the scene. For
        // example, with 3 needed, 2 collected and none left, it fails.
        isFailed |= numRemainingEnemies == 0 && numEnemiesInScene == 0 && numDefusers == 0 && gameManager.defusers < _numDefusers;
        _progressionText = string.Format(": {0}/{1}", gameManager.defusers, _numDefusers);
    }
}
