/*
 * arg1 is cast to an Enemy.Type and arg2 is the number of kills needed of that type. It completes
 * when that count is reached and shows ": kills/target".
 */
using UnityEngine;

public class MissionKillEnemiesByType : Mission
{
    private Enemy.Type _enemyType;
    private int _numKills;
    
    private void Start()
    {
        _enemyType = (Enemy.Type)(arg1);
        _numKills = arg2;
    }
    
    private void Update()
    {
        GameManager gameManager = GameManager.instance;
        int numKills = gameManager.GetNumKillsByEnemyType(_enemyType);
        isComplete |= numKills >= _numKills;
        _progressionText = string.Format(": {0}/{1}", numKills, _numKills);
    }
}
