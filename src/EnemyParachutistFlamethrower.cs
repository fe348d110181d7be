/*
 * After each frame's updates, moves the flame thrower root to the aim source's weapon start
 * position and rotates it around Z to the angle of the burst direction measured against the right
 * vector.
 */
using UnityEngine;

public class EnemyParachutistFlameThrower : Enemy
{
    [Header("Parachutist flame thrower")]
    public Transform flameThrowerRoot;
    public EnemyWeaponSourceSpriteAim spriteAim;

    void LateUpdate()
    {
        flameThrowerRoot.position = spriteAim.weaponStartPosition;
        Vector2 dir = spriteAim.GetBurstDirection();
        float angle = Vector2Extension.Angle360(dir, Vector2.right);
        flameThrowerRoot.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
    }
}
