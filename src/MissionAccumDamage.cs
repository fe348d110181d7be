/*
 * Completes once the game's total damage reaches arg1 and shows ": dealt/target" as progress. The
 * |= keeps it complete afterwards.
 */
using UnityEngine;

public class MissionAccumDamage : Mission
{
    private int _damage;
    
    private void Start()
    {
        _damage = arg1;
    }
    
    private void Update()
    { 
        int totalDamage = GameManager.instance.totalDamage;
        isComplete |= (totalDamage >= _damage);
        _progressionText = string.Format(": {0}/{1}", totalDamage, _damage);
    }
}
