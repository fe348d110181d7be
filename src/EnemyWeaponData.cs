/*
 * Asset holding an enemy weapon's firing settings, with its burst count and burst waits stored as
 * ranges that are resolved against the current game difficulty. GetDPSForDifficulty estimates
 * damage per second by scaling shots with difficulty and burst waits with one minus difficulty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyWeapon", menuName = "Data/EnemyWeapon", order = 1)]
public class EnemyWeaponData : ScriptableObject
{
    [Header("Auto fire")]
    public bool autoFire;
    public bool canShootOutsideScreenBounds;
    public float angleDispersion = 0f;
    public Transform gun;

    [Header("Burst")]
    public bool isGlobalBurst;
    [RangeInt]
    [SerializeField]
    private RangeInt shotsPerBurst;
    [RangeFloat]
    [SerializeField]
    private RangeFloat burstRate;
    [RangeFloat]
    [SerializeField]
    private RangeFloat firstBurstRate;
    public bool loopBurstSfx;
    public bool linkBurstSfx;
    public Transform burstSfx;

    [Header("Ammunition")]
    public Transform ammunition;

    [Header("Audio")]
    public bool loopAudio;
    public bool oncePerBurst;
    public bool canShootToPlayersBack = true;

    [Header("Gun")]
    public int firePower = 1;
    public float fireRate = 0.1f;
    public RangeFloat fireRange = new RangeFloat(0.0f, 10f);
    public List<AudioClip> audioClips = new List<AudioClip>();

    public int GetShotsPerBurst()
    {
        return shotsPerBurst.LerpByGameDifficulty();        
    }

    public float GetFirstRandomBurstRate()
    {
        // At difficulty zero or below, a very large wait is returned so that the weapon in effect
        // never starts a burst.
        if (GameManager.instance.difficulty <= 0)
            return 999999;

        float maxRate = firstBurstRate.LerpByGameDifficultyInverse();
        // The wait is drawn at random between the range minimum and the difficulty-scaled value.
        return Random.Range(firstBurstRate.min, maxRate);
    }

    public float GetBurstRate()
    {
        if (GameManager.instance.difficulty <= 0)
            return 999999;

        return burstRate.LerpByGameDifficultyInverse();
    }

    /// <summary>
    /// Auto-fire divides shots times power by the burst wait; if the ranges yield 3 shots and a 1.5
    /// s wait, power 2 gives 4. Otherwise, shots times power is multiplied by a factor that runs
    /// from 6 at difficulty 0 to 3 at difficulty 1, because Mathf.Lerp clamps df to the 0 to 1
    /// range.
    /// </summary>
    public float GetDPSForDifficulty(float difficulty)
    {
        float df = 1f - difficulty;
        if (autoFire)
        {
            return shotsPerBurst.Lerp(difficulty) * firePower / burstRate.Lerp(df);
        }
        else
        {
            return Mathf.Lerp(3,6,df) * shotsPerBurst.Lerp(difficulty) * firePower;
        }
    }
}
