/*
 * Runs a boss helicopter that spawns waves of pistol soldiers until it is destroyed, and a plain
 * helicopter that holds the tuning and references for its weapon, laser and movement. The boss
 * starts its spawn coroutine right after the base start and stops it in OnDestroyByHits. The
 * coroutine also ends on its own when the health bar reaches zero. The plain helicopter counts its
 * time alive each frame and draws its fire cone in the editor.
 */
using System.Collections;
using UnityEngine;

#region Boss

public class EnemyBossHelicopter : EnemyHelicopter
{
    /// <summary>
    /// Handle that lets the spawn loop be stopped when the boss is destroyed; it is null once
    /// stopped.
    /// </summary>
    private Coroutine _spawnCoroutine;

    /////////////////////////////////////////////////////////////////////////

    protected override void Start ()
    {
        base.Start();
        _spawnCoroutine = StartCoroutine(SpawnEnemies());
    }

    /////////////////////////////////////////////////////////////////////////

    protected override void OnDestroyByHits ()
    {
        base.OnDestroyByHits();
        // Because of the null check and the reset, a second call does nothing.
        if (_spawnCoroutine != null)
        {
            StopCoroutine(_spawnCoroutine);
            _spawnCoroutine = null;
        }
    }

    /////////////////////////////////////////////////////////////////////////

    private IEnumerator SpawnEnemies ()
    {
        // With this delay and the 6 to 13 second wait below, the first wave arrives 14 to 21
        // seconds after start.
        yield return new WaitForSeconds(8f);

        while (true)
        {
            // Next wave
            float waitTime = Random.Range(6f, 13f);
            yield return new WaitForSeconds(waitTime);

            // Checked after each wait because the boss can lose all its health while the coroutine
            // sleeps.
            if (healthBar.health <= 0)
            {
                yield break;
            }

            // Instatiate enemies from 3 soldiers at full health to 6 soldiers at no health
            int numSoldiers = Mathf.RoundToInt(Mathf.Lerp(3f, 6f, 1f-healthBar.GetHealthPercentage()));
            for (int i=0; i<numSoldiers; ++i)
            {
                EnemyManager.instance.InstantiateEnemy(Enemy.Type.SoldierPistol);
                // Soldiers are spaced 0.5 seconds apart, so a wave of 6 takes 3 seconds before the
                // next wait begins.
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    /////////////////////////////////////////////////////////////////////////
}

#endregion
#region Simple

public class EnemyHelicopter : Enemy
{
	[Header("Helicopter")]
	// Weapon source base model
	// Helicopter weapon source must be a pivot of this one to aim the target
	// maybe adding angle offset if predictive targetting
	public EnemyWeaponSource	weaponSource;
	public RotateToTarget		rotateToTarget;
	public Transform			laserRoot;
	public Transform			secondLaserRoot;
	public Transform			burstLoop;
	public Transform			secondBurstLoop;
	public SpriteRenderer		laserRenderer;
	[RangeFloatAttribute]
	public RangeFloat			acceleration;
	[HideInInspector]
	public float				velocity;
	[RangeFloatAttribute]
	public RangeFloat			maxVelocity;
	[RangeFloatAttribute]
	public RangeFloat			flyingTime;
	[RangeFloatAttribute]
	public RangeFloat			fireLockTime;
	private float				_elapsedFlyingTime;
	public AudioClip			warningAudioClip;
	public AudioSource			loopAudioSource;

	public bool lockAimToFire = true;

    public float screenMargin = 2f;		// Fixed y.
    public float flyingHeightFromTerrain = 8.5f;		// Overwritten if terrain nearer

	public float fireConeAngle = 15f;
	public float fireWarningTime = 2f;

	// Color
	public static Color laserColor = new Color(1f, 1f, 1f, 0.15f);

	///////////////////////////////////////////////////////////////////////

	public float elapsedFlyingTime { get { return _elapsedFlyingTime; } }

	protected override void Start()
	{
		base.Start();

		// laserColor is static, so every helicopter's laser gets the same faint white with alpha
		// 0.15.
		laserRenderer.color = laserColor;
	}

	///////////////////////////////////////////////////////////////////////

	private void Update ()
	{
		// Never reset here; the count grows from the first frame and is read through
		// elapsedFlyingTime.
		_elapsedFlyingTime += Time.deltaTime;
	}

	///////////////////////////////////////////////////////////////////////

    private void OnDrawGizmosSelected()
    {
        // Cone range (WARNING: laserRoot.rotation must be 0)
        Vector2 maxPos = (Vector2.right*weaponSource.weaponData.fireRange.max).Rotate(laserRoot.transform.rotation.eulerAngles.z);
        // With fireConeAngle 15 the two lines lie 7.5 degrees either side of laserRoot's facing,
        // each as long as the weapon's maximum fire range.
        Gizmos.DrawLine(laserRoot.transform.position, laserRoot.transform.position + (Vector3)maxPos.Rotate(-fireConeAngle*0.5f));
        Gizmos.DrawLine(laserRoot.transform.position, laserRoot.transform.position + (Vector3)maxPos.Rotate(fireConeAngle*0.5f));
    }

	///////////////////////////////////////////////////////////////////////
}

#endregion
