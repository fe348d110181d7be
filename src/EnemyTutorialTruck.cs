/*
 * Raises the tutorial truck event after the base destruction handling has run.
 */
using UnityEngine;

public class EnemyTutorialTruck : Enemy
{
    protected override void OnDestroyByHits()
    {
        base.OnDestroyByHits();

        EventManager.instance.onEnemyTutorialTruckDestroyed.Invoke();
    }
}
