/*
 * Works as a per-scene singleton. The first Awake registers its object, and any later copy
 * destroys its own object. OnDestroy clears the shared reference only for the registered one.
 * Callers read instance, so it is null before that Awake runs and after its object goes.
 */
using UnityEngine;

/// <summary>
/// The effect prefabs shared by every scene (explosions, splashes, pick-up sparks...). Callers
/// instantiate them where the effect happens.
/// </summary>
public class SfxManager : MonoBehaviour
{
    public static SfxManager instance = null;

    /// <summary>
    /// Headers only group the fields in the inspector and change nothing at runtime.
    /// </summary>
    [Header("Explosions")]
    public Transform compositeBloodExplosion;
    public Transform compositeAirExplosionSmall;
    public Transform compositeAirExplosionBig;
    public Transform compositeAirExplosionHuge;
    public Transform compositeAirMetalExplosionBig;
    public Transform compositeAirWoodExplosionSmall;
    public Transform compositeTerrainExplosionSmall;
    public Transform compositeTerrainExplosionBig;
    public Transform compositeTerrainExplosionDustBig;
    public Transform compositeTerrainMetalExplosionSmall;
    public Transform compositeTerrainMetalExplosionBig;
    public Transform compositeWaterExplosionSmall;
    public Transform compositeWaterExplosionBig;
    public Transform sfxDustExplosionBig;

    [Header("Damage")]
    public Transform compositeDamageFireSmall;
    public Transform compositeDamageFireBig;
    public Transform compositeDamageElectroSmall;
    public Transform compositeDamageElectroBig;
    public Transform compositeDamageElectroNoHoleSmall;
    public Transform compositeDamageElectroNoHoleBig;
    /// <summary>
    /// This one is a Material, unlike the prefab Transforms around it.
    /// </summary>
    public Material materialEnemyDestroyed;

    [Header("Player")]
    public Transform compositeGunMiss;
    public Transform compositeDodge;
    public Transform compositeWaterSplashSmall;
    public Transform sfxJump;
    public Transform sfxLanding;
    public Transform sfxGunLightingBlue;
    public Transform sfxHaloHuge;
    public Transform sfxVehicleTransformation;
    public Transform sfxVehicleReverseTransformation;

    [Header("Items")]
    public Transform particlesStar;
    public Transform particlesPickUp;
    public Transform sfxHaloPick;
    public Transform sfxPickCoin;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // This removes the whole GameObject of the copy, with any other components on it, not
            // just this one.
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        // The guard stops a destroyed copy from clearing the live instance's reference.
        if (instance == this)
        {
            instance = null;
        }
    }
}
