/*
 * Records one spared enemy by type, appended to GameManager's mercy list.
 */
using UnityEngine;

public class EnemyMercy {

    public Enemy.Type enemyType;

    public EnemyMercy() { }

    public EnemyMercy(Enemy.Type type) {
        enemyType = type;
    }

}
