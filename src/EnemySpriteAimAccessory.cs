/*
 * Each late update moves and re-sorts the accessory sprite using the entry for the weapon source's
 * current aim index. An index past the end of either list leaves that property unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpriteAimAccessory : MonoBehaviour
{
    public EnemyWeaponSourceSpriteAim weaponSource;
    public SpriteRenderer accessory;

    public List<Vector2> localPositions = new List<Vector2>();
    public List<int> sortingOrders = new List<int>();

    void LateUpdate()
    {
        int index = weaponSource.GetAimIndex();
        if (localPositions.Count > index)
        {
            accessory.transform.localPosition = localPositions[index];
        }
        if (sortingOrders.Count > index)
        {
            accessory.sortingOrder = sortingOrders[index];
        }
    }
}
