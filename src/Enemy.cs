/*
 * Base component for enemies. Start sets up the aim point and a health bar whose maximum scales
 * with the stage and the player's equipped DPS. It also lifts every child renderer's sorting order
 * by the enemy type's numeric value. GunHit is the damage path: it subtracts gun damage, reports
 * it, and either flashes a tint or, at zero health, drops coins, spawns the death explosion,
 * records a kill, calls the OnDestroyByHits hook for subclasses and starts a fade-and-destroy
 * coroutine. OnDestroy records a mercy only when GunHit never set _killed.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Start adds these numeric values to renderer sorting orders, so renumbering a type changes
    /// its draw order against other types. For example, a TankBrown (2200) sprite with local order
    /// 3 ends at 2203.
    /// </summary>
    public enum Type
    {
        BossTank = 50,
        BossHelicopter = 51, // -> obsolete
        BossZeppelin = 52,
        BossKillerWhale = 53,
        BossDroid = 54,
        BossAirbus = 55,

        PlaneB52 = 100, //slow big plane, drops a lot of bombs counter-clockwise
        PlaneBomber = 200, //drops a lot of bombs
        PlaneDoomsday = 250, //only used in one system

        HelicopterApache = 300, //throws a bomb
        HelicopterApacheArmored = 400, //machine gun
        HelicopterBell = 500, //throws a bomb
        HelicopterPedals = 550, //throws a bomb
        HelicopterTiger = 600, //throws a bomb
        HelicopterAvatar = 700, //machine gun
        HelicopterChinook = 800, //a lot of machine guns
        PlaneHarrier = 900, //throws air missiles
        PlaneF22 = 1000, //throws air missiles
        DeltaWingBomber = 1100, //black, throws bomb, not part of designer!
        DeltaWingBasic = 1200,
        ParachutistBasket = 1300,
        ParachutistFlameThrower = 1400,
        ParachutistBazooka = 1500,
        ParachutistShielded = 1600,
        ParachutistPro = 1700,
        ParachutistBasic = 1800,
        ParachutistBullseye = 1810,
        JetpackShielded = 1900,
        JetpackPro = 2000,
        JetpackBasic = 2100,
        SurpriseBoxWood = 2150,
        ExplosiveCan = 2160,
        TankBrown = 2200,
        TankGrey = 2300,
        TankGreen = 2400,
        HumveeTurret = 2500,
        HumveeSAM = 2600,
        Jeep = 2700,
        PickUp = 2800, //vehicle
        TruckSoldier = 2900,
        TruckSoldierTutorial = 2901,
        TruckSoldierArmored = 3000,
        Motorbike = 3100, //vehicle
        Sidecar = 3200, //vehicle
        Yeti = 3150, //vehicle
        SoldierBayonet = 3300, //walking soldier
        SoldierPistol = 3400, //walking soldier with pistol
        SoldierMine = 3500,  //walking soldier with mine
        ElectricFence = 3600,
        WireFence = 3601,
        SubmarineRocket = 3700, //throws boat missiles
        BoatRiverPatrol = 3800,
        HovercraftArmored = 3900,
        BoatInflatable = 4000,
        BoatInflatableReversed = 4001,
        JetSki = 4100,
        BossTankMissile = 4200,
        TruckMine = 4300,
    }

    /// <summary>
    /// Selects the effect GunHit spawns at death. None spawns nothing, Custom uses
    /// customDestroyExplosions, and Boss spreads delayed explosions over the collider bounds.
    /// </summary>
    public enum DestroyExplosionType
    {
        None = 0,
        Custom = 10,
        Blood = 20,
        AirSmall = 30,
        AirBig = 40,
        AirHuge= 45,
        AirMetal = 50,
        AirWood = 60,
        TerrainSmall = 70,
        TerrainMetalSmall = 75,
        TerrainBig = 80,
        TerrainMetalBig = 85,
        WaterSmall = 90,
        WaterBig = 100,
        Boss = 110
    }

    public enum GroupType
    {
        Air = 10,
        AirStay = 20, //dont move ever
        AirPassthrough = 30,
        Earth = 40,
        EarthStay = 50, //does not move
        EarthPassThrough = 60,
        WaterStay = 70, //imune to small boat waves
        WaterPassthrough = 80, //leave water when waves pass
        Gun = 90
    }

    /// <summary>
    /// Supplies the boss flag, healthFactor, type and coins read by Start and GunHit, so it must be
    /// set before Start runs.
    /// </summary>
    public EnemyData data;
    public Enemy.ExtraData extraData;
    public EntityMaterialType material = EntityMaterialType.Metal;
    public bool canBeTargeted = true;
    /// <summary>
    /// When true, GunHit reports an EnemyKill at death.
    /// </summary>
    public bool countAsKill = true;
    /// <summary>
    /// When true, OnDestroy reports an EnemyMercy if the enemy is removed without being shot down.
    /// </summary>
    public bool countAsMercy = true;
    /// <summary>
    /// When true, the death coroutine destroys the whole hierarchy root instead of only this
    /// GameObject.
    /// </summary>
    public bool destroyRoot = true;
    /// <summary>
    /// When true, Start replaces targetOffset with the offset of the Collider2D on this object, if
    /// there is one.
    /// </summary>
    [HideInInspector] public bool autoTargetColliderOffset = true;
    /// <summary>
    /// Offset from transform.position used as the hit point for coins and death explosions, and
    /// drawn as a gizmo.
    /// </summary>
    [HideInInspector] public Vector2 targetOffset = Vector2.zero;
    /// <summary>
    /// When false, healthBar must be assigned some other way, because GunHit reads it without a
    /// null check.
    /// </summary>
    [HideInInspector] public bool autoCreateHealthBar = true;
    [HideInInspector] public Vector2 autoHealthBarOffset = new Vector2();
    [HideInInspector] public HealthBar healthBar;
    [HideInInspector] public DestroyExplosionType destroyExplosionType;
    [HideInInspector] public List<Transform> customDestroyExplosions = new List<Transform>();
    /// <summary>
    /// Cached in Start; GunHit reads the vehicle's navigation mode to decide on coin drops.
    /// </summary>
    protected Mambo _player;
    /// <summary>
    /// Set at the end of Start so that CanBeShot stays false until the health bar and sorting are
    /// ready.
    /// </summary>
    private bool _initialized = false;
    /// <summary>
    /// Time.time of the last hit flash, used to throttle GunHitTint.
    /// </summary>
    private float _lastTint = 0f;
    /// <summary>
    /// Set once health reaches zero; it blocks further gun collisions and stops OnDestroy from
    /// counting a mercy.
    /// </summary>
    private bool _killed = false;

    [Serializable]
    public class ExtraData
    {
        public enum Type
        {
            None = 0,
            ItemVehicle = 10,
            ItemHealth = 40,
            ItemGrenade = 50,
            ItemFireRate = 70,
            ItemAmmo = 80,
            ItemRocketLauncher = 90,
            ItemFlameThrower = 100,
            ItemDefuser = 110,
            ItemTime = 120
        }

        public ExtraData.Type type;
        public string value;
    }

    public class ExtraDataAttribute : PropertyAttribute
    {
        public ExtraDataAttribute() {}
    }

    [Header("Effects")]
    public bool tintOnHit = true;
    /// <summary>
    /// When set, GunHitTint flashes the renderers under this transform instead of those under the
    /// enemy itself.
    /// </summary>
    [ConditionalHide("tintOnHit")] public Transform overrideParentTint;
    /// <summary>
    /// Optional; after each hit it receives the health fraction left.
    /// </summary>
    public DamageEffectSpawner damageEffectSpawner;

    /// <summary>
    /// Subclasses override this and call base.Start first, so the health bar exists before their
    /// own coroutines read it.
    /// </summary>
    protected virtual void Start()
    {
        _player = Mambo.GetPlayer();

        if (autoTargetColliderOffset)
        {
            Collider2D collider = GetComponent<Collider2D>();
            if (collider)
            {
                targetOffset = collider.offset;
            }
        }

        if (autoCreateHealthBar)
        {
            // The boss bar is parented to the HUD container with worldPositionStays false, so it
            // keeps its UI layout. A basic bar is attached to the enemy at autoHealthBarOffset so
            // that it follows it.
            if (data.boss)
            {
                healthBar = Instantiate(EnemyManager.instance.healthBarBoss);
                healthBar.transform.SetParent(GameObject.FindGameObjectWithTag("InGameHUDContainer").transform, false);
            }
            else
            {
                healthBar = Instantiate(EnemyManager.instance.healthBarBasic);
                healthBar.transform.SetParent(transform);
                healthBar.transform.localPosition = autoHealthBarOffset;
            }
        }

        if (healthBar)
        {
            // Max health is floor(healthFactor × stage multiplier for the equipped DPS); for
            // example, healthFactor 3 and multiplier 2.5 give 7.
            healthBar.maxHealth = Mathf.FloorToInt(data.healthFactor * GameManager.instance.stage.GetEnemyHealthMultiplier(PlayerStats.instance.GetEquippedDPS()));
        }

        if (data.boss)
        {
            // Full health; GunHit later stores the 0 to 1 fraction left.
            EnemyManager.instance.bossHealthPercentage = 1f;
        }

        // Includes inactive children. Each renderer's existing order is kept as a local offset
        // within the type's band, so type 2200 with a child at order 5 gives 2205.
        int sortingOrderOffset = (int)data.type;
        SpriteRenderer[] spriteRenderers = transform.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer spr in spriteRenderers)
        {
            if (spr != null)
            {
                spr.sortingOrder = sortingOrderOffset + spr.sortingOrder;
            }
        }

        // Mesh renderers get the same offset so they stay layered with the sprites of the same
        // enemy.
        MeshRenderer[] meshRenderers = transform.GetComponentsInChildren<MeshRenderer>(true);
        foreach (MeshRenderer spr in meshRenderers)
        {
            if (spr != null)
            {
                spr.sortingOrder = sortingOrderOffset + spr.sortingOrder;
            }
        }

        _initialized = true;
    }

    /// <summary>
    /// A mercy is an enemy that leaves play without being shot down. The null check skips the
    /// record when no GameManager instance exists.
    /// </summary>
    protected virtual void OnDestroy()
    {
        GameManager gameManager = GameManager.instance;
        if (gameManager != null && countAsMercy && !_killed)
        {
            gameManager.AddMercy(new EnemyMercy(data.type));
        }
    }

    public bool CanBeShot()
    {
        // All three must hold; GunHit clears canBeTargeted at death, and a disabled component also
        // refuses shots.
        return (this._initialized && this.isActiveAndEnabled && this.canBeTargeted);
    }

    public bool CanSolveGunCollision()
    {
        // Stays false after death while the fade coroutine is still running, so late bullets are
        // not resolved against a dead enemy.
        return !_killed;
    }

    /// <summary>
    /// Hits arriving when health is already 0 are ignored. Example: firePower 10 on a critical hit
    /// gives 20 damage; with 15 health the bar is clamped to 0 and the death path runs.
    /// </summary>
    public void GunHit(Gun gun)
    {
        if (healthBar.health > 0)
        {
            int damage = gun.firePower;
            if (gun.isCritical)
            {
                damage *= 2;
            }
            healthBar.health = Mathf.Max(0, healthBar.health - damage);
            healthBar.UpdateBars();

            GameManager.instance.AddDamage(damage);

            if (data.boss)
                EnemyManager.instance.bossHealthPercentage = (float)healthBar.health / healthBar.maxHealth;

            // This hit point is used for the coin drop, the tint-free death effects and the
            // terrain height check.
            Vector3 position = transform.position + (Vector3)targetOffset;
            
            if (damageEffectSpawner != null)
            {
                damageEffectSpawner.UpdateEffects(healthBar.GetHealthPercentage());
            }

            if (healthBar.health > 0)
            {
                if (tintOnHit)
                {
                    if (Time.time - _lastTint > 0.15f) //only tint if time is more than 0.15 to avoid flashing
                    {
                        _lastTint = Time.time;
                        GunHitTint();
                    }
                }
            }
            else
            {
                // Makes CanBeShot false at once, so targeting skips the dying enemy during its
                // fade.
                canBeTargeted = false;

                if (healthBar.health <= 0 && !GameManager.instance.stage.IsSpecialEvent())
                {
                    //check if nav was fly and then check height if on ground.
                    //could be this vehicle flew to a place
                    bool spawnCoins = true;
                    // With an air vehicle, a hit point below the terrain surface drops nothing.
                    // For example, y 2 where the terrain height at that x is 3 gives no coins.
                    if (_player.vehicle.navigation == MamboVehicle.Navigation.Air)
                    {
                        Terrain2D terrain = Terrain2D.GetTerrain2D();
                        if (terrain.GetHeight(position.x) > position.y)
                        {
                            spawnCoins = false;
                        }
                    }

                    if (spawnCoins)
                    {
                        EntityManager.instance.InstantiateMoney(data.coins, position);
                    }
                }

                // Every transform in customDestroyExplosions is spawned at the hit point; an empty
                // list spawns nothing.
                if (destroyExplosionType == DestroyExplosionType.Custom)
                {
                    for (int i = 0; i < customDestroyExplosions.Count; i++)
                    {
                        Instantiate(customDestroyExplosions[i], position, Quaternion.identity);
                    }                    
                }
                else
                {
                    switch (destroyExplosionType)
                    {
                        case DestroyExplosionType.None:
                            break;
                        case DestroyExplosionType.Blood:
                            Instantiate(SfxManager.instance.compositeBloodExplosion, position, Quaternion.identity);
                            break;
                        case DestroyExplosionType.AirSmall:
                            Instantiate(SfxManager.instance.compositeAirExplosionSmall, position, Quaternion.identity);
                            break;
                        case DestroyExplosionType.AirBig:
                            Instantiate(SfxManager.instance.compositeAirExplosionBig, position, Quaternion.identity);
                            break;
                        case DestroyExplosionType.AirHuge:
                            Instantiate(SfxManager.instance.compositeAirExplosionHuge, position, Quaternion.identity);
                            break;
                        case DestroyExplosionType.AirMetal:
                            Instantiate(SfxManager.instance.compositeAirMetalExplosionBig, position, Quaternion.identity);
                            break;
                        case DestroyExplosionType.AirWood:
                            Instantiate(SfxManager.instance.compositeAirWoodExplosionSmall, position, Quaternion.identity);
                            break;
                        case DestroyExplosionType.TerrainSmall:
                            Instantiate(SfxManager.instance.compositeTerrainExplosionSmall, position, Quaternion.identity);
                            break;
                        case DestroyExplosionType.TerrainMetalSmall:
                            Instantiate(SfxManager.instance.compositeTerrainMetalExplosionSmall, position, Quaternion.identity);
                            break;
                        case DestroyExplosionType.TerrainBig:
                            Instantiate(SfxManager.instance.compositeTerrainExplosionBig, position, Quaternion.identity);
                            break;
                        case DestroyExplosionType.TerrainMetalBig:
                            Instantiate(SfxManager.instance.compositeTerrainMetalExplosionBig, position, Quaternion.identity);
                            break;
                        case DestroyExplosionType.WaterSmall:
                            Instantiate(SfxManager.instance.compositeWaterExplosionSmall, position, Quaternion.identity);
                            break;
                        case DestroyExplosionType.WaterBig:
                            Instantiate(SfxManager.instance.compositeWaterExplosionBig, position, Quaternion.identity);
                            break;
                        case DestroyExplosionType.Boss:

                            // Merges the bounds of all Collider2D components on this object; with
                            // no colliders, no boss explosion plays.
                            Collider2D[] colliders = GetComponents<Collider2D>();
                            if (colliders != null && colliders.Length > 0)
                            {
                                Bounds bounds = colliders[0].bounds;
                                for (int i = 1; i < colliders.Length; i++)
                                {
                                    bounds.Encapsulate(colliders[i].bounds);
                                }                                

                                // Four explosions at random points inside the bounds, delayed 0,
                                // 0.4, 0.8 and 1.2 s. They are held on a new unparented
                                // GameObject, so destroying the enemy does not remove them.
                                GameObject soundHolder = new GameObject("sfxDelay");
                                SfxDelayed sfxDelayed = soundHolder.AddComponent<SfxDelayed>();
                                for (int i = 0; i < 4; i++)
                                {
                                    Vector2 pos = new Vector2(UnityEngine.Random.Range(bounds.min.x, bounds.max.x), UnityEngine.Random.Range(bounds.min.y, bounds.max.y));
                                    sfxDelayed.AddSfx(new SfxDelayed.SfxDelay(SfxManager.instance.compositeAirMetalExplosionBig, pos, i * 0.4f));
                                }
                            }
                            break;
                    }
                }
                
                if (countAsKill)
                {
                    // The kill records the enemy type, the player's current vehicle type and
                    // whether the gun was a grenade gun.
                    GameManager.instance.AddKill(new EnemyKill(data.type, Mambo.GetPlayer().vehicle.data.type, gun.isGrenadeGun));
                }

                // Set before the hook and coroutine run, so the later OnDestroy sees it and
                // records no mercy.
                _killed = true;
                OnDestroyByHits();
                StartCoroutine("GunHitTintAndDestroy");
            }
        }
    }

    /// <summary>
    /// Hook for subclasses, called once at the moment of death, before the fade begins; the base
    /// does nothing.
    /// </summary>
    protected virtual void OnDestroyByHits()
    {

    }

    /// <summary>
    /// Each renderer tweens to orange-red over 0.06 s, keeping its own alpha, then back over 0.06 s
    /// to the color captured here. The 0.15 s throttle in GunHit exceeds this 0.12 s flash, so
    /// oldColor is never captured mid-flash.
    /// </summary>
    public void GunHitTint()
    {
        Color newColor = new Color(1, 0.25f, 0, 1);

        Transform parent = overrideParentTint != null ? overrideParentTint : transform;

        foreach (SpriteRenderer item in parent.GetComponentsInChildren<SpriteRenderer>())
        {
            Color toNewColor = new Color(newColor.r, newColor.g, newColor.b, item.color.a);
            Color oldColor = item.color;
            Sequence seq = DOTween.Sequence();
            seq.Append(item.DOColor(toNewColor, 0.06f));
            seq.Append(item.DOColor(oldColor, 0.06f));
        }

        // Unlike the sprite loop, this includes inactive children and tweens the material color.
        foreach (MeshRenderer item in parent.GetComponentsInChildren<MeshRenderer>(true))
        {
            Color toNewColor = new Color(newColor.r, newColor.g, newColor.b, item.material.color.a);
            Color oldColor = item.material.color;
            Sequence seq = DOTween.Sequence();
            seq.Append(item.material.DOColor(toNewColor, 0.06f));
            seq.Append(item.material.DOColor(oldColor, 0.06f));
        }
    }

    /// <summary>
    /// Disables every MonoBehaviour in the hierarchy, including this one, so enemy logic stops
    /// during the fade.
    /// </summary>
    IEnumerator GunHitTintAndDestroy()
    {
        foreach (MonoBehaviour item in GetComponentsInChildren<MonoBehaviour>())
        {
            if (item != null)
            {
                item.enabled = false;
            }
        }

        if (healthBar)
        {
            healthBar.enabled = false;
        }

        // Kinematic bodies no longer move under physics while the enemy fades.
        Rigidbody2D[] rigidBodys = GetComponentsInChildren<Rigidbody2D>();
        for (int i = 0; i < rigidBodys.Length; i++)
        {
            rigidBodys[i].isKinematic = true;
        }

        Color red = new Color(1, 0.25f, 0, 1);
        Color redTransparent = new Color(1, 0.25f, 0, 0);

        // Only enabled sprites get the destroyed material, set to red and faded to transparent
        // over 0.2 s, matching the wait below.
        foreach (SpriteRenderer item in GetComponentsInChildren<SpriteRenderer>())
        {
            if (item.enabled)
            {
                item.material = SfxManager.instance.materialEnemyDestroyed;
                item.color = red;
                item.DOColor(redTransparent, 0.2f);
            }
        }

        yield return new WaitForSeconds(0.2f);

        if (destroyRoot)
        {
            Destroy(transform.root.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }


    /// <summary>
    /// Editor aid: a white sphere marks the hit point, and a 1 by 0.1 red bar with a black outline
    /// marks where the basic health bar will sit.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position + (Vector3)targetOffset, 0.2f);

        if (autoCreateHealthBar)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawCube(transform.position + (Vector3)autoHealthBarOffset, new Vector3(1, 0.1f));
            Gizmos.color = Color.black;
            Gizmos.DrawWireCube(transform.position + (Vector3)autoHealthBarOffset, new Vector3(1, 0.1f));
        }
    }
}
