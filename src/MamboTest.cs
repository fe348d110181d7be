/*
 * Previews one character's part-by-part sprite animation for a chosen test clip. Another component
 * fills the public data fields and calls ResetAnimation, or a change to animToTest makes Update
 * call it. The reset clears the MamboAnimationHelper on this object, gives each part's renderer a
 * material, and registers every part that has data with the helper through AddTrunk, AddBandana or
 * AddLegs. It then initialises the helper and restarts the PlayAnimation coroutine. That coroutine
 * plays the chosen clip once, or replays it for as long as the helper reports a positive duration.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MamboTest : MonoBehaviour
{
	/// <summary>
	/// Each member has its own case in PlayAnimation; Run is first, so it is also the value of any
	/// unset field of this type.
	/// </summary>
	[System.Serializable]
	public enum AnimationTest
	{
		Run,
		Jump,
		Roll,
		Victory,
		Explosion,
		Die,
		Parachute,

		PullOut,
		PutBack,
		ReloadBegin,
		ReloadPut,
		ReloadEnd,
		Reload1By1Begin,
		Reload1By1Put,
		Reload1By1Pick,
		Reload1By1End,
		PumpBegin,
		PumpEnd,
		ThrowGrenadeBegin,
		ThrowGrenadeEnd,
		Aim,

		RidePullOut,
		RidePutBack,
		RideRun
	}

	/// <summary>
	/// ResetAnimation reads each part's SpriteRenderer and SpriteAnimationManager, so every part
	/// object needs both; ribbon has no data field of its own and takes the bandana's sprite name
	/// and material.
	/// </summary>
	public SpriteAnimationManager head;
	public SpriteAnimationManager glasses;
	public SpriteAnimationManager trunkBody;
	public SpriteAnimationManager trunk;
	public SpriteAnimationManager armor;
	public SpriteAnimationManager bandana;
	public SpriteAnimationManager ribbon;
	public SpriteAnimationManager legs;
	public SpriteAnimationManager boots;
	public SpriteAnimationManager weapon;

	/// <summary>
	/// Filled from outside before ResetAnimation; a null field leaves that part unregistered and
	/// its renderer's material untouched.
	/// </summary>
	[HideInInspector]
	public HeadData headData;
	[HideInInspector]
	public GlassesData glassesData;
	[HideInInspector]
	public TrunkData trunkBodyData;
	[HideInInspector]
	public TrunkData trunkData;
	[HideInInspector]
	public ArmorData armorData;
	[HideInInspector]
	public BandanaData bandanaData;
	[HideInInspector]
	public LegsData legsData;
	[HideInInspector]
	public BootsData bootsData;
	[HideInInspector]
	public WeaponData weaponData;
	[HideInInspector]
	public GrenadeData grenadeData;

	/// <summary>
	/// Taken from this object in OnEnable, so ResetAnimation needs a MamboAnimationHelper here and
	/// this component enabled first.
	/// </summary>
	private MamboAnimationHelper _animationManager;
	/// <summary>
	/// Starts as Run, the enum's first member, which is also animToTest's default, so Update
	/// triggers no reset until animToTest changes; the first reset has to come from an outside
	/// call.
	/// </summary>
	private AnimationTest _lastAnimToTest;
	private Material _defaultMaterial;
	public AnimationTest animToTest = AnimationTest.Run;

	void OnEnable()
	{
		_animationManager = GetComponent<MamboAnimationHelper>();
	}

	void Update()
	{
		// Changing animToTest in the Inspector during play is caught here on the next frame and
		// restarts the preview with the new clip.
		if (_lastAnimToTest != animToTest)
		{
			_lastAnimToTest = animToTest;
			ResetAnimation();
		}
	}

	public void ResetAnimation()
	{
		// The helper is cleared before parts are added again, because every reset registers every
		// part that has data.
		_animationManager.ClearAll();

		// One material, created on the first reset and kept; any part whose data has no material of
		// its own falls back to it.
		if (_defaultMaterial == null) { _defaultMaterial = new Material (Shader.Find ("Sprites/Default")); }
		Material defaultMaterial = _defaultMaterial;

		// HEAD
		if (headData != null)
		{
			head.GetComponent<SpriteRenderer>().material = (this.headData.spriteMaterial != null) ? this.headData.spriteMaterial : defaultMaterial;
		
			// Head goes through AddTrunk, the same call that glasses, trunk body, trunk, armor,
			// weapon and the bandana use below.
			_animationManager.AddTrunk(headData.spriteName, head.GetComponent<SpriteAnimationManager>());
		}

		// BANDANA
		if (bandanaData != null)
		{
			bandana.GetComponent<SpriteRenderer>().material = (this.bandanaData.spriteMaterial != null) ? this.bandanaData.spriteMaterial : defaultMaterial;
			ribbon.GetComponent<SpriteRenderer>().material = (this.bandanaData.spriteMaterial != null) ? this.bandanaData.spriteMaterial : defaultMaterial;
		
			_animationManager.AddTrunk(bandanaData.spriteName, bandana.GetComponent<SpriteAnimationManager>());
			// The ribbon is the only part passed to AddBandana, and it reuses the bandana's sprite
			// name.
			_animationManager.AddBandana(bandanaData.spriteName, ribbon.GetComponent<SpriteAnimationManager>());
		}

		// GLASSES
		if (this.glassesData != null)
		{
			glasses.GetComponent<SpriteRenderer>().material = (this.glassesData.spriteMaterial != null) ? this.glassesData.spriteMaterial : defaultMaterial;
		
			_animationManager.AddTrunk(glassesData.spriteName, glasses.GetComponent<SpriteAnimationManager>());
		}

		// TRUNK BODY
		if (this.trunkBodyData != null)
		{
			trunkBody.GetComponent<SpriteRenderer>().material = (this.trunkBodyData.spriteMaterial != null) ? this.trunkBodyData.spriteMaterial : defaultMaterial;
		
			_animationManager.AddTrunk(trunkBodyData.spriteName, trunkBody.GetComponent<SpriteAnimationManager>());
		}

		// TRUNK
		if (this.trunkData != null)
		{
			trunk.GetComponent<SpriteRenderer>().material = (this.trunkData.spriteMaterial != null) ? this.trunkData.spriteMaterial : defaultMaterial;
		
			_animationManager.AddTrunk(trunkData.spriteName, trunk.GetComponent<SpriteAnimationManager>());
		}

		// ARMOR
		if (this.armorData != null)
		{
			armor.GetComponent<SpriteRenderer>().material = (this.armorData.spriteMaterial != null) ? this.armorData.spriteMaterial : defaultMaterial;
		
			_animationManager.AddTrunk(armorData.spriteName, armor.GetComponent<SpriteAnimationManager>());
		}

		// WEAPON
		if (this.weaponData != null)
		{
			weapon.GetComponent<SpriteRenderer>().material = (this.weaponData.spriteMaterial != null) ? this.weaponData.spriteMaterial : defaultMaterial;
		
			_animationManager.AddTrunk(weaponData.spriteName, weapon.GetComponent<SpriteAnimationManager>());
		}

		// LEGS
		if (this.legsData != null)
		{
			legs.GetComponent<SpriteRenderer>().material = (this.legsData.spriteMaterial != null) ? this.legsData.spriteMaterial : defaultMaterial;

			// Legs and boots are the two parts passed to AddLegs.
			_animationManager.AddLegs(legsData.spriteName, legs.GetComponent<SpriteAnimationManager>());
		}

		// BOOTS
		if (this.bootsData != null)
		{
			boots.GetComponent<SpriteRenderer>().material = (this.bootsData.spriteMaterial != null) ? this.bootsData.spriteMaterial : defaultMaterial;
		
			_animationManager.AddLegs(bootsData.spriteName, boots.GetComponent<SpriteAnimationManager>());
		}

		// Runs only after every part has been added, and before any clip plays.
		_animationManager.InitAnimations();

		// Because the coroutine is started by name, stopping it by name ends a loop left from an
		// earlier reset, so only one PlayAnimation runs at a time.
		StopCoroutine("PlayAnimation");
		StartCoroutine("PlayAnimation");
	}

	/// <summary>
	/// Reads animToTest fresh on each pass of the loop.
	/// </summary>
	IEnumerator PlayAnimation()
	{
		while (true)
		{
			// Stays 0 for Run, Jump, Aim and RideRun, whose helper calls return nothing here, so
			// those clips are started once and the loop then ends.
			float duration = 0f;

			switch (animToTest)
			{
				// RUN
				case AnimationTest.Run:
					_animationManager.PlayAnimationTrunkRun();
					_animationManager.PlayAnimationBandanaRun();
					_animationManager.PlayAnimationLegsRun();
					break;
				// JUMP
				case AnimationTest.Jump:
					_animationManager.PlayAnimationTrunkJump();
					_animationManager.PlayAnimationLegsJump();
					break;
				// ROLL
				case AnimationTest.Roll:
					duration = _animationManager.PlayAnimationRoll();
					break;
				// VICTORY
				case AnimationTest.Victory:
					duration = _animationManager.PlayAnimationVictory();
					break;
				// EXPLOSION
				case AnimationTest.Explosion:
					duration = _animationManager.PlayAnimationExplosion();
					break;
				// DIE
				case AnimationTest.Die:
					duration = _animationManager.PlayAnimationDie();
					break;
				// PARACHUTE
				case AnimationTest.Parachute:
					duration = _animationManager.PlayAnimationParachute();
					break;
				// PULL OUT
				case AnimationTest.PullOut:
					duration = _animationManager.PlayAnimationTrunkPullOut();
					break;
				// PUT BACK
				case AnimationTest.PutBack:
					duration = _animationManager.PlayAnimationTrunkPutBack();
					break;
				// RELOAD BEGIN
				case AnimationTest.ReloadBegin:
					duration = _animationManager.PlayAnimationTrunkReloadBegin(1f);
					break;
				// RELOAD PUT
				case AnimationTest.ReloadPut:
					duration = _animationManager.PlayAnimationTrunkReloadPut(1f);
					break;
				// RELOAD END
				case AnimationTest.ReloadEnd:
					duration = _animationManager.PlayAnimationTrunkReloadEnd(1f);
					break;
				// RELOAD 1 BY 1 BEGIN
				case AnimationTest.Reload1By1Begin:
					duration = _animationManager.PlayAnimationTrunkReloadOneByOneBegin(1f);
					break;
				// RELOAD 1 BY 1 PUT
				case AnimationTest.Reload1By1Put:
					duration = _animationManager.PlayAnimationTrunkReloadOneByOnePut(1f);
					break;
				// RELOAD 1 BY 1 PICK
				case AnimationTest.Reload1By1Pick:
					duration = _animationManager.PlayAnimationTrunkReloadOneByOnePick(1f);
					break;
				// RELOAD 1 BY 1 END
				case AnimationTest.Reload1By1End:
					duration = _animationManager.PlayAnimationTrunkReloadOneByOneEnd(1f);
					break;
				// PUMP BEGIN
				case AnimationTest.PumpBegin:
					duration = _animationManager.PlayAnimationTrunkPumpBegin(1f);
					break;
				// PUMP END
				case AnimationTest.PumpEnd:
					duration = _animationManager.PlayAnimationTrunkPumpEnd(1f);
					break;
				// THROW GRENADE BEGIN
				case AnimationTest.ThrowGrenadeBegin:
					duration = _animationManager.PlayAnimationTrunkThrowGrenadeBegin();
					break;
				// THROW GRENADE END
				case AnimationTest.ThrowGrenadeEnd:
					duration = _animationManager.PlayAnimationTrunkThrowGrenadeEnd();
					break;
				// AIM
				case AnimationTest.Aim:
					_animationManager.PlayAnimationTrunkAim();
					break;
				// RIDE PULL OUT
				case AnimationTest.RidePullOut:
					duration = _animationManager.PlayAnimationTrunkPullOutRide();
					_animationManager.PlayAnimationLegsRide();
					break;
				// RIDE PUT BACK
				case AnimationTest.RidePutBack:
					duration = _animationManager.PlayAnimationTrunkPutBackRide();
					_animationManager.PlayAnimationLegsRide();
					break;
				// RIDE RUN
				case AnimationTest.RideRun:
					_animationManager.PlayAnimationTrunkRunRide();
					_animationManager.PlayAnimationLegsRide();
					break;
			}

			// A zero or negative duration ends the coroutine, and any positive one replays the
			// clip after it. WaitForSeconds uses scaled time, so with the controller's timeScale
			// at 0.5, a 1.2-second clip repeats every 2.4 real seconds.
			if (duration <= 0f)
			{
				break;
			}

			yield return new WaitForSeconds(duration);
		}
	}
}
