/*
 * Records one kill as enemy type, vehicle type and a grenade-gun flag, which GameManager stores
 * and counts per match.
 */
using UnityEngine;

public class EnemyKill {

	public Enemy.Type enemyType;
	public VehicleData.Type vehicleType;
	public bool isGrenadeGun;
	
	public EnemyKill() { }

	public EnemyKill(Enemy.Type enemyType, VehicleData.Type vehicleType, bool isGrenadeGun) {
		this.enemyType = enemyType;
		this.vehicleType = vehicleType;
		this.isGrenadeGun = isGrenadeGun;
	}

}
