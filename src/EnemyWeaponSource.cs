/*
 * Fires bursts of shots from a muzzle point toward a target point. Subclasses place the muzzle in
 * _weaponStartPosition before calling base.Update. Update refreshes the target from autoTargetType
 * and counts time while the muzzle is inside the camera area. Once the count reaches the burst
 * rate and the range and angle checks pass, it calls FireOneBurst. That method optionally shows a
 * warning, then starts a coroutine that calls FireOneShot GetShotsPerBurst times, fireRate apart.
 * _firingBurst stays true until that coroutine ends or the component is disabled. Global-burst
 * weapons raise an event that restarts the countdown of other sources using the same weaponData.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class EnemyWeaponSource : MonoBehaviour
{
	/// <summary>
	/// None leaves the target untouched by UpdateTargetPosition, so it keeps whatever a subclass or
	/// setWeaponTargetPosition last wrote.
	/// </summary>
	public enum AutoTargetType
	{
		None,
		Player,
		Direction
	}

    [Header("Weapon source")]
    public EnemyWeaponData weaponData;
    /// <summary>
    /// World-space muzzle point; subclasses write it in their Update before calling base.Update,
    /// which reads it.
    /// </summary>
    protected Vector2 _weaponStartPosition = new Vector2();
    protected Vector2 _weaponTargetPosition = new Vector2();
    public Vector2 weaponStartPosition { get { return _weaponStartPosition; } }
    public Vector2 weaponTargetPosition { get { return _weaponTargetPosition; } }

	// Warning
	[Header("Fire warning")]
	public Transform	warningSignal;
	public float		warningDuration = 1.0f;

	// Auto targetting
	[HideInInspector]
	public AutoTargetType autoTargetType = AutoTargetType.Player;
	[HideInInspector]
    public Vector2		autoTargetVector = new Vector2();

	// Player
	protected Mambo		_player;

	// Burst
	private float		_elapsedBurst = 0.0f;
    /// <summary>
    /// Seconds between bursts: the first value comes from GetFirstRandomBurstRate, each later one
    /// from GetBurstRate at burst start.
    /// </summary>
    private float		_burstRate = 0.0f;
    public float burstRate { get { return _burstRate; } }
    private bool		_firingBurst = false;
    public bool isFiringBurst { get { return _firingBurst; } }
	/// <summary>
	/// Set only during a burst of a weapon whose burst effect loops.
	/// </summary>
	private Transform	_burstSfxLoop;

	// Loop audio
	private AudioSource	_loopAudioSource;

	// Configuration
	[HideInInspector]
	public bool			canAutoFire = true;

	/////////////////////////////////////////////////////////////////////////////////

	protected virtual void Start ()
	{
		// Update reads _player every frame, so a player must exist when Start runs.
		_player = Mambo.GetPlayer();
		_elapsedBurst = 0.0f;
        _burstRate = weaponData.GetFirstRandomBurstRate();
        _firingBurst = false;

        // With a loop source, FireOneShot plays no one-shot sound, and the loop plays from burst
        // start to burst end.
        if (weaponData.loopAudio && weaponData.audioClips.Count > 0)
        {
			_loopAudioSource = gameObject.AddComponent<AudioSource>();
			_loopAudioSource.loop = true;
			_loopAudioSource.outputAudioMixerGroup = AudioManager.instance.gameSource.outputAudioMixerGroup;
			_loopAudioSource.clip = weaponData.audioClips[Random.Range(0, weaponData.audioClips.Count)];
		}

		if (warningSignal != null)
		{
			warningSignal.gameObject.SetActive(false);
		}
	}

	/////////////////////////////////////////////////////////////////////////////////

	protected virtual void OnEnable ()
	{
		// Only global-burst weapons listen. OnDisable removes the listener in every case, and
		// removing one that was never added does nothing in a UnityEvent.
		if (weaponData.isGlobalBurst)
        {
            EventManager.instance.onEnemyWeaponSourceGlobalBurst.AddListener(OnEnemyWeaponSourceGlobalBurst);
        }
	}

	protected virtual void OnDisable ()
	{
		// Events
		EventManager.instance.onEnemyWeaponSourceGlobalBurst.RemoveListener(OnEnemyWeaponSourceGlobalBurst);

		// Coroutines
		StopAllCoroutines();
		// StopAllCoroutines can cut FireOneBurstCoroutine off before it clears the flag, so the
		// flag is cleared here; otherwise Update would never start another burst after the
		// component is re-enabled.
		_firingBurst = false;

		// Burst SFX
		if (_burstSfxLoop != null)
		{
			Destroy(_burstSfxLoop.gameObject);
			_burstSfxLoop = null;
		}

		// Warning
		if (warningSignal)
		{
			warningSignal.gameObject.SetActive(false);
		}
	}

	/////////////////////////////////////////////////////////////////////////////////

	protected virtual void Update ()
	{
		UpdateTargetPosition();

		if (_player.canBeShot && !_firingBurst && weaponData.autoFire && canAutoFire)
		{
			// The muzzle must lie in a rectangle from the world origin that is twice
			// GetOrtographicSizeWidth wide and twice orthographicSize high; while it is outside,
			// the countdown pauses rather than resets.
			bool inCameraRange = weaponData.canShootOutsideScreenBounds || (_weaponStartPosition.x >= 0f
							&& _weaponStartPosition.y >= 0f
							&& _weaponStartPosition.x <= CameraExtension.GetOrtographicSizeWidth(Camera.main)*2f
							&& _weaponStartPosition.y <= Camera.main.orthographicSize*2f);
			if (inCameraRange)
			{
				_elapsedBurst += Time.deltaTime;

				// If the range or angle check fails, the timer keeps growing, so the burst fires
				// on the first frame that all checks pass.
				if (_elapsedBurst >= _burstRate)
				{
					Vector2 distance = _weaponTargetPosition-_weaponStartPosition;
					float magnitude = distance.magnitude;
					bool fireOK = true;

					// Check fire range
					fireOK &= weaponData.fireRange.IsBetween(magnitude);

					if (!weaponData.canShootToPlayersBack && autoTargetType == AutoTargetType.Player)
					{
						// Check angle respect to player
						float angle = Mathf.Abs(distance.AngleSigned(Vector2.right));
						// The absolute angle between the aim and +x must exceed 40 degrees: a
						// target straight along +x (0) blocks firing, while one directly above or
						// below (90) allows it.
						fireOK &= angle > 40f;
					}

					// Fire!
					if (fireOK)
					{
						FireOneBurst();
					}
				}
			}
		}

		// Burst SFX
		if (_burstSfxLoop != null)
		{
			// The looping effect follows the muzzle and turns toward the target every frame until
			// the burst ends.
			Vector2 diff = _weaponTargetPosition - _weaponStartPosition;
			float angle = -Vector2.right.Angle360(diff);
			_burstSfxLoop.transform.position = _weaponStartPosition;
			_burstSfxLoop.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, angle));
		}
	}

	/////////////////////////////////////////////////////////////////////////////////

	protected virtual void UpdateTargetPosition ()
	{
		if (autoTargetType == AutoTargetType.Player)
		{
			_weaponTargetPosition = _player.transform.position;
		}
		else if (autoTargetType == AutoTargetType.Direction)
		{
			// Subtracting the two TransformPoint results applies the object's rotation and scale
			// to autoTargetVector but not its position; with unit scale and a 90 degree rotation,
			// (1,0) puts the target one unit above the muzzle.
			_weaponTargetPosition = weaponStartPosition + (Vector2) (transform.TransformPoint(autoTargetVector) - transform.TransformPoint(Vector2.zero));
		}
	}

	/////////////////////////////////////////////////////////////////////////////////

	private void OnEnemyWeaponSourceGlobalBurst (EnemyWeaponData weapon)
	{
		// Avoid re-firing
		if (!isFiringBurst && weapon == weaponData)
		{
			// Sources sharing this weaponData asset restart their countdown, so each waits a full
			// burst rate after another source fires; the firing source is skipped because its flag
			// is already set.
			_elapsedBurst = 0;
		}
	}

	/////////////////////////////////////////////////////////////////////////////////

	public float FireOneBurst (bool warn=true)
	{
		// Set before the event is raised so this source's own listener sees it as firing and
		// leaves its timer alone.
		_firingBurst = true;

		// Fire global world burst
		if (weaponData.isGlobalBurst)
        {
            EventManager.instance.onEnemyWeaponSourceGlobalBurst.Invoke(weaponData);
        }

		// Warning
		if (warn && warningDuration > 0 && warningSignal != null)
		{
            StartCoroutine("WarningCoroutine");            
            StartCoroutine("FireOneBurstCoroutine", true);
			// Returns the expected burst length: warningDuration 1, fireRate 0.2 and 5 shots give
			// 2 seconds.
			return warningDuration + weaponData.fireRate * weaponData.GetShotsPerBurst();			
		}
        else
        {
            StartCoroutine("FireOneBurstCoroutine", false);            
            return weaponData.fireRate * weaponData.GetShotsPerBurst();
		}
	}

	/////////////////////////////////////////////////////////////////////////////////

	private IEnumerator WarningCoroutine()
	{
		if (warningSignal != null)
		{
			// Runs alongside FireOneBurstCoroutine, which waits the same warningDuration, so the
			// signal goes off as the first shot is fired.
			warningSignal.gameObject.SetActive(true);
			yield return new WaitForSeconds(warningDuration);
			warningSignal.gameObject.SetActive(false);
		}
	}

	/////////////////////////////////////////////////////////////////////////////////

	private IEnumerator FireOneBurstCoroutine(bool waitWarning)
	{
		if (waitWarning)
		{
			yield return new WaitForSeconds(warningDuration);
		}

		if (_loopAudioSource)
		{
			_loopAudioSource.Play();
		}

		if (weaponData.oncePerBurst)
		{
			AudioManager.PlayOneShotRandom(weaponData.audioClips);
		}

        // Reset at burst start; Update adds no time while _firingBurst is true, so the next
        // countdown only starts once this burst ends.
        _elapsedBurst = 0;
        _burstRate = weaponData.GetBurstRate();

		// Only one looping effect exists at a time; it is parented here, but Update sets its
		// position and rotation directly.
		if (weaponData.burstSfx && weaponData.loopBurstSfx && _burstSfxLoop == null)
		{
			_burstSfxLoop = Instantiate(weaponData.burstSfx);
			_burstSfxLoop.SetParent(transform);
		}

		int numShots = weaponData.GetShotsPerBurst();
		for (int i=0; i<numShots; ++i)
		{
			FireOneShot();

			// No wait follows the last shot, so n shots span (n-1) times fireRate; for example, 5
			// shots at 0.2 take 0.8 seconds.
			if ((numShots-(i+1))>0)
			{
				yield return new WaitForSeconds(weaponData.fireRate);
			}
		}

		if (_burstSfxLoop != null)
		{
			Destroy(_burstSfxLoop.gameObject);
			_burstSfxLoop = null;
		}

		// Cleared only after the last shot, so Update cannot start an overlapping burst.
		_firingBurst = false;

		if (_loopAudioSource)
		{
			_loopAudioSource.Stop();
		}
	}

	/////////////////////////////////////////////////////////////////////////////////

	protected virtual void FireOneShot ()
	{
		// Each shot spawns the gun, burst effect, ammunition and sound independently, each one
		// only when weaponData provides it.
		Vector2 distance = _weaponTargetPosition-_weaponStartPosition;

        // Gun
        if (weaponData.gun)
        {
			Gun gun = (Instantiate(weaponData.gun)).GetComponent<Gun>();
			gun.firePower = weaponData.firePower;
	        gun.transform.position = _weaponStartPosition;
	        // The gun's target transform is always the player, while its targetPosition follows
	        // this source's target.
	        gun.target = Mambo.GetPlayer().transform;
			if (weaponData.angleDispersion > 0f)
			{
				// The distance to the target, turned by up to half the dispersion either way, spreads
				// the aim point around the target at the same range.
				Vector2 angleDisp = distance.Rotate(Random.Range(-weaponData.angleDispersion*0.5f, weaponData.angleDispersion*0.5f));
				// With angleDispersion 20 the turn falls between -10 and 10 degrees.
				gun.targetPosition = _weaponStartPosition + angleDisp;
			}
			else
			{
				gun.targetPosition = _weaponTargetPosition;
			}
	        gun.enemyGun = true;
		}

		// Burst SFX
		if (!weaponData.loopBurstSfx && weaponData.burstSfx)
		{
			float angle = -Vector2.right.Angle360(distance);
	        Transform burstSfx = Instantiate(weaponData.burstSfx);
            burstSfx.transform.position = _weaponStartPosition;
            burstSfx.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, angle));
            // Parented effects move with the source; unparented ones stay where they spawned.
            if (weaponData.linkBurstSfx)
            {
				burstSfx.SetParent(transform);
			}
		}

		// Ammunition
		if (weaponData.ammunition)
		{
            Transform ammo = Instantiate(weaponData.ammunition);
            ammo.transform.position = _weaponStartPosition;
		}

		// Sound
		if (!weaponData.oncePerBurst && _loopAudioSource == null)
		{
			AudioManager.PlayOneShotRandom(weaponData.audioClips);
		}
	}

	/////////////////////////////////////////////////////////////////////////

	public bool IsFiringBurst ()
    {
        return _firingBurst;
    }

	/////////////////////////////////////////////////////////////////////////

	public void setWeaponStartPosition(Vector2 startPosition)
	{
		_weaponStartPosition = startPosition;
	}

	/////////////////////////////////////////////////////////////////////////

	public void setWeaponTargetPosition(Vector2 targetPosition)
	{
		_weaponTargetPosition = targetPosition;
	}

	/////////////////////////////////////////////////////////////////////////

	public float GetRemainingTimeForNextBurst ()
	{
		// Negative when a burst is overdue: a rate of 3 and elapsed time of 3.5 give -0.5, because
		// the timer keeps running while checks fail.
		return _burstRate - _elapsedBurst;
	}

	/////////////////////////////////////////////////////////////////////////

	private void OnDrawGizmosSelected()
	{
		if (weaponData)
		{
			Gizmos.color = Color.gray;

			// Outside play mode the muzzle position has not been computed, so the rings are
			// centred on the transform instead.
			if (Application.isPlaying)
			{
				Gizmos.DrawWireSphere(_weaponStartPosition, weaponData.fireRange.min);
				Gizmos.DrawWireSphere(_weaponStartPosition, weaponData.fireRange.max);
			}
			else
			{
				Gizmos.DrawWireSphere(transform.position, weaponData.fireRange.min);
				Gizmos.DrawWireSphere(transform.position, weaponData.fireRange.max);
			}
		}
	}

	/////////////////////////////////////////////////////////////////////////
}
