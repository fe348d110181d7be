/*
 * Runs the cannon animator while a burst fires or when the next burst is under half a second away;
 * the bullets animator runs only while firing.
 */
using UnityEngine;

public class EnemyPlaneB52 : Enemy
{
    [Header("Plane B52")]
    public Animator cannonAnimator;
    public Animator bulletsAnimator;
    public EnemyWeaponSource weaponSource;

    void Update()
    {
        cannonAnimator.enabled = (weaponSource.isFiringBurst || weaponSource.GetRemainingTimeForNextBurst() < 0.5f);
        bulletsAnimator.enabled = (weaponSource.isFiringBurst);
    }
}
