/*
 * Completes when the current money reaches arg1 and shows ": money/target". The |= keeps it
 * complete even if money later drops.
 */
using UnityEngine;

public class MissionCollectCoins : Mission
{
    private int _numCoins;

    private void Start()
    {
        _numCoins = arg1;
    }
    
    private void Update()
    {
        GameManager gameManager = GameManager.instance;
        isComplete |= gameManager.money >= _numCoins;
        _progressionText = string.Format(": {0}/{1}", gameManager.money, _numCoins);
    }
}
