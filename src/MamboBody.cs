/*
 * Builds the player's body from the items equipped in PlayerStats and keeps the combat state that
 * depends on them. Awake fills a 33-entry table of muzzle offsets, caches one
 * SpriteAnimationManager per body part, copies the equipped items into the data fields and calls
 * InitializeBody. InitializeBody is the rebuild path: it registers each part's sprite with
 * animationHelper, sums item stats and skills, and refills the magazine or grenade slot only when
 * their item is new. It then restores the running animations and raises onMamboBodyInitialized.
 * Weapon swaps go through ChangePowerUpWeapon and AmmoDidRunOut, which both rebuild, and the
 * gun-placement methods turn an aim angle into positions around the body.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/**
 * MamboBody is a different part of the body and can be swap for another one
 */
public class MamboBody : MonoBehaviour {
    // Equipped data
    [Header("Data")]
    public HeadData headData;
    public BandanaData bandanaData;
    public GlassesData glassesData;
    /// <summary>
    /// trunkBodyData, like headData, is not reassigned in Awake, so it keeps whatever is assigned
    /// in the Inspector.
    /// </summary>
    public TrunkData trunkBodyData;
    public TrunkData trunkData;
    public ArmorData armorData;
    public LegsData legsData;
    public BootsData bootsData;
    public WeaponData weaponData;
    public GrenadeData grenadeData;
    
    // Skills
    [Header("Skills")]
    public GrenadeData grenadeLaserBeamCiclops;
    
    // Transforms
    [Header("Transform")]
    public Transform head;
    public Transform bandana;
    /// <summary>
    /// The ribbon shares the bandana's material and sprite name, but InitializeBody registers it
    /// through AddBandana instead of AddTrunk.
    /// </summary>
    public Transform ribbon;
    public Transform glasses;
    public Transform trunkBody;
    public Transform trunk;
    public Transform armor;
    public Transform weapon;
    public Transform legs;
    public Transform boots;
    
    // Power ups
    public enum MamboBodyPowerUpType {
        FastShots = 10,
        InfiniteAmmo = 20
    }
    
    // Magazine
    public Magazine magazine;
    /// <summary>
    /// Like magazine, this is created in InitializeBody when null and refilled there only when the
    /// grenade item changes.
    /// </summary>
    public GrenadeSlot grenadeSlot;
    public Transform magazineSpawner;
    
    // Animations
    public MamboAnimationHelper animationHelper;
    
    // Audio
    public AudioClip audioClipEmptyGrenade;
    public AudioClip audioPowerUpWeaponFinished;

    #region Private Vars
    /// <summary>
    /// Active power-ups. AddPowerUp keeps this list free of duplicates, so Contains is enough to
    /// test one.
    /// </summary>
    private List<MamboBody.MamboBodyPowerUpType> _powerUps = new List<MamboBody.MamboBodyPowerUpType>();
    private Vector2[] _gunOffsets;
    private float[] _gunAngles;
    /// <summary>
    /// This is a fixed launch point for the grenade gun. Unlike the gun offsets, it depends on
    /// neither the aim angle nor weaponData.
    /// </summary>
    private Vector2 _grenadeGunOffset = new Vector2(0.6f, 0.45f);
    private List<SpriteAnimationManager> _spriteAnimationManagers = new List<SpriteAnimationManager>();
    /// <summary>
    /// Holds the items from the previous InitializeBody. Comparing against it tells whether the
    /// weapon or grenade changed, so an unchanged one keeps its current ammo or grenade count.
    /// </summary>
    private List<PlayerItemData> _lastEquippedItems = new List<PlayerItemData>();
    #endregion
    
    #region Player Items Equipped
    /// <summary>
    /// Holds the totals of each stat over all equipped items, plus stage DPS fire power, rebuilt
    /// from a new instance on each InitializeBody.
    /// </summary>
    public PlayerItemData.PlayerItemLevelStats equippedStats;
    
    /// <summary>
    /// Holds one combined entry per skill type, whose value is the sum over all equipped items
    /// carrying that skill.
    /// </summary>
    private Dictionary<SkillData.Type, PlayerItemData.PlayerItemSkill> _equippedSkills = new Dictionary<SkillData.Type, PlayerItemData.PlayerItemSkill>();
    #endregion
    
    #region Unity Lifecycle
    void Awake() {
        // sourceOffset is read from the weaponData set before Awake runs, ahead of the
        // reassignment from PlayerStats below. The offset table therefore keeps that scale for the
        // object's life, even after weapon changes.
        float sourceOffset = weaponData.sourceOffset;
        // Vertical components are scaled 1.2 times as much as horizontal ones. With sourceOffset
        // 1, the second entry becomes (0.4, -0.084).
        float offsetMultiplier = weaponData.sourceOffset * 1.2f;
        // One muzzle offset per aim animation frame. GetGunOffset reads entry numFrame - 1, so
        // frame 1 gives (0.42 * sourceOffset, 0), and SetPumpTransform reuses entry 30.
        _gunOffsets = new Vector2[] {
            new Vector2(0.42f * sourceOffset, 0.0f * offsetMultiplier),
            new Vector2(0.4f * sourceOffset, -0.07f * offsetMultiplier),
            new Vector2(0.36f * sourceOffset, -0.12f * offsetMultiplier),
            new Vector2(0.33f * sourceOffset, -0.18f * offsetMultiplier),
            new Vector2(0.29f * sourceOffset, -0.23f * offsetMultiplier),
            new Vector2(0.26f * sourceOffset, -0.29f * offsetMultiplier),
            new Vector2(0.21f * sourceOffset, -0.32f * offsetMultiplier),
            new Vector2(0.11f * sourceOffset, -0.35f * offsetMultiplier),
            new Vector2(0.04f * sourceOffset, -0.37f * offsetMultiplier),
            new Vector2(-0.06f * sourceOffset, -0.38f * offsetMultiplier),
            new Vector2(-0.16f * sourceOffset, -0.34f * offsetMultiplier),
            new Vector2(-0.24f * sourceOffset, -0.31f * offsetMultiplier),
            new Vector2(-0.31f * sourceOffset, -0.27f * offsetMultiplier),
            new Vector2(-0.35f * sourceOffset, -0.22f * offsetMultiplier),
            new Vector2(-0.39f * sourceOffset, -0.16f * offsetMultiplier),
            new Vector2(-0.43f * sourceOffset, -0.09f * offsetMultiplier),
            new Vector2(-0.44f * sourceOffset, -0.02f * offsetMultiplier),
            new Vector2(-0.46f * sourceOffset, 0.05f * offsetMultiplier),
            new Vector2(-0.44f * sourceOffset, 0.12f * offsetMultiplier),
            new Vector2(-0.4f * sourceOffset, 0.17f * offsetMultiplier),
            new Vector2(-0.35f * sourceOffset, 0.21f * offsetMultiplier),
            new Vector2(-0.32f * sourceOffset, 0.28f * offsetMultiplier),
            new Vector2(-0.27f * sourceOffset, 0.33f * offsetMultiplier),
            new Vector2(-0.22f * sourceOffset, 0.38f * offsetMultiplier),
            new Vector2(-0.13f * sourceOffset, 0.43f * offsetMultiplier),
            new Vector2(-0.04f * sourceOffset, 0.44f * offsetMultiplier),
            new Vector2(0.04f * sourceOffset, 0.42f * offsetMultiplier),
            new Vector2(0.15f * sourceOffset, 0.4f * offsetMultiplier),
            new Vector2(0.2f * sourceOffset, 0.29f * offsetMultiplier),
            new Vector2(0.26f * sourceOffset, 0.23f * offsetMultiplier),
            new Vector2(0.33f * sourceOffset, 0.21f * offsetMultiplier),
            new Vector2(0.35f * sourceOffset, 0.15f * offsetMultiplier),
            new Vector2(0.4f * sourceOffset, 0.08f * offsetMultiplier)
        };
        _gunAngles = new float[]{
            0,
            11.25f,
            22.5f,
            33.75f,
            45,
            56.25f,
            67.5f,
            78.75f,
            90,
            100,
            110,
            120,
            130,
            140,
            150,
            160,
            170,
            180,
            191.25f,
            202.5f,
            213.75f,
            225,
            236.25f,
            247.5f,
            258.75f,
            270,
            281.25f,
            292.5f,
            303.75f,
            315,
            326.25f,
            337.5f,
            348.75f
        };
        // Initializations
        _spriteAnimationManagers.Add(head.GetComponent<SpriteAnimationManager>());
        // This list order is the order in which InitializeBody records and replays each part's
        // animation. Each manager is also used as a dictionary key there.
        _spriteAnimationManagers.Add(bandana.GetComponent<SpriteAnimationManager>());
        _spriteAnimationManagers.Add(ribbon.GetComponent<SpriteAnimationManager>());
        _spriteAnimationManagers.Add(glasses.GetComponent<SpriteAnimationManager>());
        _spriteAnimationManagers.Add(trunkBody.GetComponent<SpriteAnimationManager>());
        _spriteAnimationManagers.Add(trunk.GetComponent<SpriteAnimationManager>());
        _spriteAnimationManagers.Add(armor.GetComponent<SpriteAnimationManager>());
        _spriteAnimationManagers.Add(weapon.GetComponent<SpriteAnimationManager>());
        _spriteAnimationManagers.Add(legs.GetComponent<SpriteAnimationManager>());
        _spriteAnimationManagers.Add(boots.GetComponent<SpriteAnimationManager>());
        
        // Get equipped items
        PlayerStats stats = PlayerStats.instance;
        // Each cast expects the equipped slot to hold an item of the matching type; a mismatch
        // throws InvalidCastException.
        bandanaData = (BandanaData)stats.equippedBandana.item;
        glassesData = (GlassesData)stats.equippedGlasses.item;
        trunkData = (TrunkData)stats.equippedTrunk.item;
        armorData = (ArmorData)stats.equippedArmor.item;
        weaponData = (WeaponData)stats.equippedWeapon.item;
        legsData = (LegsData)stats.equippedLegs.item;
        bootsData = (BootsData)stats.equippedBoots.item;
        // With the LaserBeam skill, the grenade field gets the skill's grenade data instead of the
        // equipped grenade.
        if(stats.IsSkillEquipped(SkillData.Type.LaserBeam)) {
            grenadeData = grenadeLaserBeamCiclops;
        } else {
            grenadeData = (GrenadeData)PlayerStats.instance.equippedGrenade.item;
        }
        
        // Body initialization
        InitializeBody();
    }

    void Update() {
        // If the global slowMo is active compensate the animation speed for the time scale
        // else set the animation speed to normal
        if (GameManager.instance.IsBulletTimeEnabled()) {
            // The speed is set only while it is still exactly 1, so the compensation is computed
            // once when bullet time starts, and the timeScale check avoids dividing by zero.
            // Example: timeScale 0.35 gives speed 2, and 2 × 0.35 = 0.7.
            if (animationHelper.GetGlobalAnimationSpeed() == 1 && Time.timeScale > 0) {
                animationHelper.SetGlobalAnimationSpeed(0.7f / Time.timeScale);
            }
        } else {
            // Leaving bullet time restores speed 1 once instead of calling the setter every frame.
            if (animationHelper.GetGlobalAnimationSpeed() != 1) {
                animationHelper.SetGlobalAnimationSpeed(1);
            }
        }
    }
    #endregion

    #region Body
    /// <summary>
    /// Can be called repeatedly. Each call starts from cleared helper animations, a new stats
    /// object and an emptied skill table, and works only from the current data fields.
    /// </summary>
    private void InitializeBody() {
        // Clear all the animations previously played
        this.animationHelper.ClearAll();
        // List to hold the equipped items
        List<PlayerItemData> equippedItems = new List<PlayerItemData>();
        
        // Save the body status
        Dictionary<SpriteAnimationManager, string> animationNames = new Dictionary<SpriteAnimationManager, string>();
        Dictionary<SpriteAnimationManager, bool> animationLoops = new Dictionary<SpriteAnimationManager, bool>();
        // Get all the animation names
        for (int i = 0; i < _spriteAnimationManagers.Count; i++) {
            SpriteAnimationManager manager = _spriteAnimationManagers[i];
            // Each part's current animation name and loop flag are recorded so they can be
            // replayed after InitAnimations.
            animationNames[manager] = manager.GetCurrentAnimationName();
            animationLoops[manager] = manager.GetCurrentAnimationLoop();
        }
        
        // Head
        if(headData != null) {
            equippedItems.Add(headData);
            // Material
            if(headData.spriteMaterial != null) {
                // The material is replaced only when the item provides one; otherwise the part
                // keeps the material it already has.
                head.GetComponent<SpriteRenderer>().material = headData.spriteMaterial;
            }
            this.animationHelper.AddTrunk(headData.spriteName, head.GetComponent<SpriteAnimationManager>());
        }
        // Bandana
        if(bandanaData != null) {
            equippedItems.Add(bandanaData);
            // Material
            if(bandanaData.spriteMaterial != null) {
                bandana.GetComponent<SpriteRenderer>().material = bandanaData.spriteMaterial;
                ribbon.GetComponent<SpriteRenderer>().material = bandanaData.spriteMaterial;
            }
            // The bandana item drives two parts: the bandana sprite in the trunk group and the
            // ribbon in the bandana group, both with the same sprite name.
            this.animationHelper.AddTrunk(bandanaData.spriteName, bandana.GetComponent<SpriteAnimationManager>());
            this.animationHelper.AddBandana(bandanaData.spriteName, ribbon.GetComponent<SpriteAnimationManager>());
        }
        // Glasses
        if(glassesData != null) {
            equippedItems.Add(glassesData);
            // Material
            if(glassesData.spriteMaterial != null) {
                glasses.GetComponent<SpriteRenderer>().material = glassesData.spriteMaterial;
            }
            this.animationHelper.AddTrunk(glassesData.spriteName, glasses.GetComponent<SpriteAnimationManager>());
        }
        // Trunk body
        if(trunkBodyData != null) {
            equippedItems.Add(trunkBodyData);
            // Material
            if(trunkBodyData.spriteMaterial != null) {
                trunkBody.GetComponent<SpriteRenderer>().material = trunkBodyData.spriteMaterial;
            }
            this.animationHelper.AddTrunk(trunkBodyData.spriteName, trunkBody.GetComponent<SpriteAnimationManager>());
        }
        // Trunk
        if(trunkData != null) {
            equippedItems.Add(trunkData);
            // Material
            if(trunkData.spriteMaterial != null) {
                trunk.GetComponent<SpriteRenderer>().material = trunkData.spriteMaterial;
            }
            this.animationHelper.AddTrunk(trunkData.spriteName, trunk.GetComponent<SpriteAnimationManager>());
        }
        // Armor
        if(armorData != null) {
            equippedItems.Add(armorData);
            // Material
            if(armorData.spriteMaterial != null) {
                armor.GetComponent<SpriteRenderer>().material = armorData.spriteMaterial;
            }
            this.animationHelper.AddTrunk(armorData.spriteName, armor.GetComponent<SpriteAnimationManager>());
        }
        // Weapon
        if(weaponData != null) {
            equippedItems.Add(weaponData);
            // Material
            if(weaponData.spriteMaterial != null) {
                weapon.GetComponent<SpriteRenderer>().material = weaponData.spriteMaterial;
            }
            this.animationHelper.AddTrunk(weaponData.spriteName, weapon.GetComponent<SpriteAnimationManager>());
        }
        // Legs
        if(legsData != null) {
            equippedItems.Add(legsData);
            // Material
            if(legsData.spriteMaterial != null) {
                legs.GetComponent<SpriteRenderer>().material = legsData.spriteMaterial;
            }
            // Legs and boots go to the helper's legs group, while every other visible part above
            // goes to the trunk group.
            this.animationHelper.AddLegs(legsData.spriteName, legs.GetComponent<SpriteAnimationManager>());
        }
        // Boots
        if(bootsData != null) {
            equippedItems.Add(bootsData);
            // Material
            if(bootsData.spriteMaterial != null) {
                boots.GetComponent<SpriteRenderer>().material = bootsData.spriteMaterial;
            }
            this.animationHelper.AddLegs(bootsData.spriteName, boots.GetComponent<SpriteAnimationManager>());
        }
        // Grenades
        if(grenadeData != null) {
            // The grenade has no sprite part. It is listed so its stats and skills are counted and
            // so the grenade slot can detect a change.
            equippedItems.Add(grenadeData);
        }
        
        // Configure equipped stats of mambo
        this.equippedStats = new PlayerItemData.PlayerItemLevelStats();
        // Each stat in the new PlayerItemLevelStats receives the sum of that stat's current value
        // over all equipped items, matched by statType.
        for (int i = 0; i < this.equippedStats.stats.Length; i++)
        {
            PlayerItemData.PlayerItemStatValue equippedStat = this.equippedStats.stats[i];
            for (int j = 0; j < equippedItems.Count; j++)
            {
                PlayerItemData itemData = equippedItems[j];
                equippedStat.value += itemData.GetCurrentStats().GetStatByType(equippedStat.statType).value;
            }
        }
        // Add the stage DPS based fire power
        for (int i = 0; i < equippedItems.Count; i++)
        {
            PlayerItemData itemData = equippedItems[i];
            // Flagged items add fire power scaled to the stage: the enemy health multiplier for
            // the stage's required DPS times the item's factor, rounded. For example, multiplier
            // 2.5 and factor 4 add 10.
            if (itemData.isStageDPSFirePower) {
                equippedStats.firePower.value += Mathf.RoundToInt(GameManager.instance.stage.GetEnemyHealthMultiplier(GameManager.instance.stage.dpsRequired) * itemData.stageDPSFirePowerFactor);
            }
        }
        // Configure equipped skills of mambo
        this._equippedSkills.Clear();
        for (int i = 0; i < equippedItems.Count; i++)
        {
            PlayerItemData itemData = equippedItems[i];
            for (int j = 0; j < itemData.skills.Count; j++)
            {
                PlayerItemData.PlayerItemSkill skill = itemData.skills[j];
                // The first occurrence of a type starts a new PlayerItemSkill holding only the
                // data, and later occurrences add to it. For example, two items with IncreaseMag
                // 20 and 30 give one entry of 50.
                if (!_equippedSkills.ContainsKey(skill.data.type))
                {
                    PlayerItemData.PlayerItemSkill playerItemSkill = new PlayerItemData.PlayerItemSkill();
                    playerItemSkill.data = skill.data;
                    _equippedSkills[skill.data.type] = playerItemSkill;
                }
                _equippedSkills[skill.data.type].value += skill.value;
            }
        }
        
        // Increase mag size if INCREASE_MAG skill is equipped
        int increaseMag = 100;
        // Mag size works as a percentage, reading the skill table just rebuilt: base 100 plus the
        // IncreaseMag value, applied to the summed magSize stat. For example, magSize 30 with
        // IncreaseMag 50 gives round(30 × 0.01 × 150) = 45.
        if (IsSkillEquipped(SkillData.Type.IncreaseMag))
        {
            increaseMag += GetEquippedSkill(SkillData.Type.IncreaseMag).value;
        }
        int magSize = Mathf.RoundToInt(equippedStats.magSize.value * 0.01f * increaseMag);
        
        // Magazine
        if(magazine == null) {
            // Created only on the first call and kept across rebuilds, so ammo can survive a
            // rebuild.
            magazine = new Magazine();
        }
        // Grenade Slot
        if(grenadeSlot == null) {
            grenadeSlot = new GrenadeSlot();
        }
        // Check if the weapon was modified but was not capable of keep magazine data
        if(!_lastEquippedItems.Contains(weaponData)) {
            // The magazine is refilled only when weaponData was not among the previous items. On
            // the first call the list is empty, and a switch to or from a power-up weapon counts
            // as a change, while a rebuild with the same weapon keeps the remaining bullets.
            magazine.ammo = weaponData.ammo;
            magazine.maxBullets = magSize;
            magazine.numBullets = magSize;
        }
        
        // Check if the grenade was modified but was not capable of keep grenade slot data
        if(!_lastEquippedItems.Contains(grenadeData)) {
            // The same rule applies to grenades: a new grenade item refills the slot to
            // numGrenades, and otherwise the current count stays.
            grenadeSlot.data = grenadeData;
            grenadeSlot.maxGrenades = equippedStats.numGrenades.value;
            grenadeSlot.numGrenades = grenadeSlot.maxGrenades;
        }
        
        // Runs only after all parts are registered above. The recorded animations are then
        // restarted, and parts whose recorded name is empty are skipped.
        this.animationHelper.InitAnimations();
        
        // Start the animations the way the body was before
        for (int i = 0; i < _spriteAnimationManagers.Count; i++) {
            SpriteAnimationManager manager = _spriteAnimationManagers[i];
            string name = animationNames[manager];
            bool loop = animationLoops[manager];
            if(name.Length > 0) {
                manager.PlayAnimation(name, loop, 1f);
            }
        }
        
        // Save last equipped items to not initialize every time other power up is equipped/unequipped
        _lastEquippedItems.Clear();
        // Stored after the magazine and grenade checks, so the next call compares against this
        // rebuild's items.
        _lastEquippedItems.AddRange(equippedItems);
        
        // Because body init event brodcast
        EventManager.instance.onMamboBodyInitialized.Invoke();
    }

    /// <summary>
    /// Looks only at the skills summed by the last InitializeBody, not at PlayerStats.
    /// </summary>
    public bool IsSkillEquipped(SkillData.Type skillType)
    {
        return _equippedSkills.ContainsKey(skillType);
    }

    /// <summary>
    /// Returns the combined entry for the type, or null when no equipped item carries it, which is
    /// why InitializeBody checks IsSkillEquipped before reading value.
    /// </summary>
    public PlayerItemData.PlayerItemSkill GetEquippedSkill(SkillData.Type skillType)
    {
        if (_equippedSkills.ContainsKey(skillType))
        {
            return _equippedSkills[skillType];
        }
        return null;
    }

    /// <summary>
    /// Rebuilds with the power-up weapon, and when it differs from the previous weapon the magazine
    /// is reloaded from its ammo and size. onMamboBodyInitialized fires inside the rebuild, before
    /// onWeaponChange.
    /// </summary>
    public void ChangePowerUpWeapon(WeaponPowerUpData powerUpWeapon) {
        // Change weapon equipped!
        this.weaponData = powerUpWeapon;
        this.InitializeBody();
        
        // When event happen
        EventManager.instance.onWeaponChange.Invoke();
    }

    /// <summary>
    /// Plays the finish sound, then restores the weapon equipped in PlayerStats and rebuilds. That
    /// refills the magazine for the restored weapon when it differs from the power-up weapon.
    /// </summary>
    public void AmmoDidRunOut() {
        AudioManager.instance.guiSource.PlayOneShot(audioPowerUpWeaponFinished);
        // Change to default equipped weapon
        weaponData = (WeaponData)PlayerStats.instance.equippedWeapon.item;
        this.InitializeBody();
        
        // When event happen
        EventManager.instance.onWeaponChange.Invoke();
    }
    
    public void AddPowerUp(MamboBodyPowerUpType powerUp) {
        // Duplicates are ignored, and onPowerUpChange is raised only when the list actually
        // changes.
        if(!this._powerUps.Contains(powerUp)) {
            this._powerUps.Add(powerUp);
            
            // When event happen
            EventManager.instance.onPowerUpChange.Invoke();
        }
    }
    
    public void RemovePowerUp(MamboBodyPowerUpType powerUp) {
        // Removing a power-up that is not active does nothing and raises no event.
        if(this._powerUps.Contains(powerUp)) {
            this._powerUps.Remove(powerUp);
            
            // When event happen
            EventManager.instance.onPowerUpChange.Invoke();
        }
    }
    
    public bool IsPowerUpEnabled(MamboBodyPowerUpType powerUp) {
        return this._powerUps.Contains(powerUp);
    }

    public void SetGunTransform(float aimAngle, Transform t) {
        // Body rotation use to calculate gun rotation
        float bodyRotation = this.transform.rotation.eulerAngles.z;
        // The position is the aim frame's offset rotated by the body's z rotation, so the muzzle
        // follows a tilted body. The rotation is bodyRotation minus aimAngle, so aim 90 with body
        // 10 gives -80 degrees.
        t.position = this.transform.position + (Vector3)GetGunOffset(aimAngle).Rotate(bodyRotation);
        t.rotation = Quaternion.Euler(0, 0, -(GetGunAngle(aimAngle) - bodyRotation));
    }
    
    public Vector3 GetGunPosition(float aimAngle) {
        // Body rotation use to calculate gun rotation
        float bodyRotation = this.transform.rotation.eulerAngles.z;
        // Computes the same position as SetGunTransform without touching any Transform.
        return this.transform.position + (Vector3)GetGunOffset(aimAngle).Rotate(bodyRotation);
    }
    
    public void SetGrenadeGunTransform(Transform t) {
        float bodyRotation = this.transform.rotation.eulerAngles.z;
        // Only the position is set; the transform's rotation is left as it is.
        t.position = this.transform.position + (Vector3)_grenadeGunOffset.Rotate(bodyRotation);
    }
    
    public void SetPumpTransform(Transform t) {
        float bodyRotation = this.transform.rotation.eulerAngles.z;
        // Uses entry 30 of the gun-offset table at 35 percent length, regardless of aim.
        t.position = this.transform.position + (Vector3)(_gunOffsets[30]*0.35f).Rotate(bodyRotation);
    }
    #endregion
    
    #region Gun
    private float GetGunAngle(float aimAngle) {
        // The gun angle is the aim angle unchanged.
        return aimAngle;
    }

    private Vector2 GetGunOffset(float aimAngle) {
        // getAimNumFrame has to return 1 to 33, because the frame number minus one indexes the
        // 33-entry offset table.
        int numFrame = this.animationHelper.getAimNumFrame(aimAngle);
        int index = numFrame - 1;
        return this._gunOffsets[index];
    }
    
    private Vector2 GetGunDirection(float aimAngle) {
        return Vector2.right.Rotate(GetGunAngle(aimAngle));
    }
    #endregion
}
