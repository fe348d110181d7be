/*
 * When the box is destroyed by hits, drops a pickup at its position chosen by extraData.type. For
 * some kinds extraData.value is read as a number. With no extraData, or with type None, nothing
 * drops.
 */
using UnityEngine;

public class EnemySurpriseBox : Enemy
{
    protected override void OnDestroyByHits()
    {
        if (extraData != null)
        {
            switch (extraData.type)
            {
                case ExtraData.Type.None:
                    break;
                case ExtraData.Type.ItemVehicle:
                    // TryParse writes 0 when parsing fails, so the -1 start value is replaced.
                    // Text that does not parse gives vehicle type 0, while a parsed negative
                    // number drops nothing.
                    int value = -1;
                    int.TryParse(extraData.value, out value);
                    if (value >= 0)
                    {
                        // The number is cast straight to the vehicle type. OnFoot, or a type with
                        // no vehicle data, drops nothing.
                        VehicleData.Type type = (VehicleData.Type)value;
                        if (type != VehicleData.Type.OnFoot)
                        {
                            VehicleData vehicleData = InventoryData.instance.GetVehicleByType(type);
                            if (vehicleData != null)
                            {
                                ItemVehicle itm = Instantiate(EntityManager.instance.itemVehicle).GetComponent<ItemVehicle>();
                                itm.transform.position = transform.position;
                                itm.vehicle = vehicleData;
                            }
                        }
                    }
                    break;
                case ExtraData.Type.ItemHealth:
                    // Failed parsing gives 0 and Max raises it, so the health quantity is at least
                    // 1: "3" gives 3, while "abc" or "-2" give 1.
                    int quantity = 1;
                    int.TryParse(extraData.value, out quantity);
                    quantity = Mathf.Max(1, quantity);
                    ItemHealth itmHealth = Instantiate(EntityManager.instance.itemHealth).GetComponent<ItemHealth>();
                    itmHealth.transform.position = transform.position;
                    itmHealth.quantity = quantity;
                    break;
                case ExtraData.Type.ItemGrenade:
                    // Same rule as health: the grenade quantity is at least 1.
                    int quantityGrenades = 1;
                    int.TryParse(extraData.value, out quantityGrenades);
                    quantityGrenades = Mathf.Max(1, quantityGrenades);
                    ItemGrenade itmGrenade = Instantiate(EntityManager.instance.itemGrenade).GetComponent<ItemGrenade>();
                    itmGrenade.transform.position = transform.position;
                    itmGrenade.quantity = quantityGrenades;
                    break;
                // This and the remaining kinds ignore value and only place their prefab at the box
                // position.
                case ExtraData.Type.ItemFireRate:
                    Transform itmFire = Instantiate(EntityManager.instance.itemFastShots).transform;
                    itmFire.transform.position = transform.position;
                    break;
                case ExtraData.Type.ItemAmmo:
                    Transform itmAmmo = Instantiate(EntityManager.instance.itemInfiniteAmmo).transform;
                    itmAmmo.transform.position = transform.position;
                    break;
                case ExtraData.Type.ItemRocketLauncher:
                    Transform itmRocketLauncher = Instantiate(EntityManager.instance.itemRocketLauncher).transform;
                    itmRocketLauncher.transform.position = transform.position;
                    break;
                case ExtraData.Type.ItemFlameThrower:
                    Transform itmFlamethrower = Instantiate(EntityManager.instance.itemFlameThrower).transform;
                    itmFlamethrower.transform.position = transform.position;
                    break;
                case ExtraData.Type.ItemDefuser:
                    Transform itmDefuser = Instantiate(EntityManager.instance.itemDefuser).transform;
                    itmDefuser.transform.position = transform.position;
                    break;
                case ExtraData.Type.ItemTime:
                    Transform itmTime = Instantiate(EntityManager.instance.itemTime).transform;
                    itmTime.transform.position = transform.position;
                    break;
            }
        }
    }
}
