using UnityEngine;

/// <summary>
/// A weapon picked up during a stage; it replaces the equipped weapon until its ammo runs out.
/// The profile keeps no progress for it, so its stats are those of its first level.
/// </summary>
[CreateAssetMenu(fileName = "WeaponPowerUp", menuName = "Data/Mambo/Item/WeaponPowerUp", order = 1)]
public class WeaponPowerUpData : WeaponData
{
}
