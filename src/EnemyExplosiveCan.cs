/*
 * When shot down, spawns a big gun explosion at the can with fire power five times the stage's
 * enemy health multiplier, rounded, marked as not an enemy gun.
 */
using UnityEngine;

public class EnemyExplosiveCan : Enemy
{
    protected override void OnDestroyByHits()
    {
        Transform gunExplosion = Instantiate(GunManager.instance.gunExplosionBig);
        gunExplosion.transform.position = transform.position;
        Gun gun = gunExplosion.GetComponent<Gun>();
        gun.firePower = Mathf.RoundToInt(GameManager.instance.stage.GetEnemyHealthMultiplier(PlayerStats.instance.GetEquippedDPS()) * 5);
        gun.enemyGun = false;
    }
}
