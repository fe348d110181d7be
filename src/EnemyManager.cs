/*
 * Builds an ordered list of enemy intervals when the stage starts. The intervals are laid end to
 * end along the distance travelled, and they come either from the stage's fixed enemy list or from
 * randomly assembled squadrons. Each frame, enemies spawn from the head of that list as the
 * terrain advances. Each interval spreads its enemies over its span using jittered fractions, and
 * it is dropped once all of them have spawned. When the next interval opens a new squadron,
 * spawning waits until no object tagged "Enemy" remains; that counts as a squadron cleared and
 * raises an event. Start needs the GameManager, InventoryData and EnemyAffinityMatrixData
 * instances to already exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first manager to wake and cleared in OnDestroy only if it still points at that
    /// manager.
    /// </summary>
    public static EnemyManager instance = null;

    /// <summary>
    /// Maps one stage group onto the distance span from fromDistance to toDistance. Update advances
    /// currentIndex once per spawned enemy.
    /// </summary>
    public class EnemyInterval
    {
        public int fromDistance;
        public int toDistance;
        public int currentIndex;
        public StageEnemyGroup group;

        float[] _spawns;

        /// <summary>
        /// Gives each of the group's num enemies a spawn fraction. Slot i starts at i/num and is
        /// pushed forward by at most 0.6 of a slot, so the fractions always increase. For example,
        /// with num 4 each slot is 0.25 wide and enemy 2 lands between 0.5 and 0.65.
        /// </summary>
        void CalcSpawns()
        {
            _spawns = new float[group.num];
            float inc = 1.0f / group.num;
            for (int i = 0; i < group.num; i++)
            {
                _spawns[i] = inc * (i + Random.Range(0, 0.6f)); //! Variance!
            }
        }

        /// <summary>
        /// Returns the highest enemy index whose fraction has been reached at this distance. It
        /// returns -1 before fromDistance or before the first fraction. Fractions are drawn on the
        /// first call and then stay fixed. InverseLerp clamps to 0..1, so past toDistance every
        /// index counts as reached. Example: span 100 to 108 and distance 104 give step 0.5; with
        /// fractions 0.1, 0.3, 0.55, 0.8 the result is 1.
        /// </summary>
        public int GetIndexForDistance(float distance)
        {
            if (_spawns == null)
            {
                CalcSpawns();
            }
            if (distance < fromDistance)
            {
                return -1;
            }
            float step = Mathf.InverseLerp(fromDistance, toDistance, distance);
            // Scanning from the end makes the first match the largest reached index.
            for (int i = _spawns.Length - 1; i >= 0; i--)
            {
                if (step >= _spawns[i])
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Counted in Start as the first interval plus every later interval flagged isNewSquadron.
    /// </summary>
    int _numSquadrons;
    public int numSquadrons
    {
        get { return _numSquadrons; }
    }

    /// <summary>
    /// Set once the interval list is empty and the scene has no enemies, so the final clear is
    /// counted only once.
    /// </summary>
    bool _lastSquadronCleared;
    int _numSquadronsCleared;
    public int numSquadronsCleared
    {
        get { return _numSquadronsCleared; }
    }
    /// <summary>
    /// Starts very large so that, before any clear, the time since the last clear reads as long.
    /// Update adds to it every frame in any game state.
    /// </summary>
    float _elapsedTimeFromLastSquadronCleared = 99999;
    public float elapsedTimeFromLastSquadronCleared
    {
        get { return _elapsedTimeFromLastSquadronCleared; }
    }

    public Terrain2D terrain;

    [Header("Health Bars")]
    public HealthBar healthBarBasic;
    public HealthBar healthBarBoss;
    public float bossHealthPercentage = 1;

    float _elapsed;
    /// <summary>
    /// Total of terrain.deltaDistance, added only on frames when spawning is not held back.
    /// Interval spans are measured against this value.
    /// </summary>
    float _spawnDistance;
    public float spawnDistance
    {
        get { return _spawnDistance; }
    }

    /// <summary>
    /// Set when a finished interval is removed and the next one opens a new squadron. While it is
    /// set, Update holds spawning until the scene has no enemies left.
    /// </summary>
    bool _currentSquadronDidFinishSpawning;

    /// <summary>
    /// Kept in spawn order. Update only ever reads element 0 and removes it when it is exhausted.
    /// </summary>
    List<EnemyInterval> _enemyIntervals = new List<EnemyInterval>();
    public List<EnemyInterval> enemyIntervals
    {
        get { return _enemyIntervals; }
    }

    /// <summary>
    /// A second manager destroys its own GameObject and leaves the existing instance in place.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Start()
    {
        StageData stage = GameManager.instance.stage;
        List<StageEnemyGroup> squadronGroup_1 = new List<StageEnemyGroup>();

        // The random path first splits the random enemy pool into two kinds by
        // isMultipleInSquadron. It then spreads each kind's total over numRandomSquadrons and
        // fills each squadron from the pool.
        if (stage.generateRandomSquadrons)
        {
            List<StageEnemyGroup> squadronGroup_1_basic = new List<StageEnemyGroup>();
            List<StageEnemyGroup> squadronGroup_1p_multiplied = new List<StageEnemyGroup>();

            int numBasic = 0;
            int numMultiplied = 0;
            for (int i = 0; i < stage.randomEnemies.Count; i++)
            {
                StageEnemyGroup group = stage.randomEnemies[i];
                EnemyData enemyData = InventoryData.instance.GetEnemyByType(group.type);
                if (enemyData.isMultipleInSquadron)
                {
                    // The num fields of these pool entries are decremented below as enemies are
                    // drawn, and an entry leaves its list when its count reaches zero.
                    squadronGroup_1p_multiplied.Add(new StageEnemyGroup(group));
                    numMultiplied += group.num;
                }
                else
                {
                    squadronGroup_1_basic.Add(new StageEnemyGroup(group));
                    numBasic += group.num;
                }
            }

            //! NEW SYSTEM
            List<int> squadronGroup_1_numPerSquadron = new List<int>();
            List<int> squadronGroup_1p_numPerSquadron = new List<int>();
            int numBasicRemaining = numBasic;
            int numMultipliedRemaining = numMultiplied;
            for (int i = 0; i < stage.numRandomSquadrons; i++)
            {
                // Dividing what remains by the squadrons still to fill, rounded up, gives an even
                // split that always sums to the total. For example, 10 enemies over 3 squadrons
                // give 4, 3, 3. Shuffle is then applied to each list separately, so the larger
                // shares can land on any squadron.
                int numBasicInSquadron = Mathf.CeilToInt((float)numBasicRemaining / (stage.numRandomSquadrons - i));
                int numMultipliedInSquadron = Mathf.CeilToInt((float)numMultipliedRemaining / (stage.numRandomSquadrons - i));
                squadronGroup_1_numPerSquadron.Add(numBasicInSquadron);
                squadronGroup_1p_numPerSquadron.Add(numMultipliedInSquadron);
                numBasicRemaining -= numBasicInSquadron;
                numMultipliedRemaining -= numMultipliedInSquadron;
            }

            squadronGroup_1_numPerSquadron.Shuffle();
            squadronGroup_1p_numPerSquadron.Shuffle();
            for (int i = 0; i < stage.numRandomSquadrons; i++)
            {
                int numBasicInSquadron = squadronGroup_1_numPerSquadron[i];
                int numMultipliedInSquadron = squadronGroup_1p_numPerSquadron[i];
                int numTotalInSquadron = numBasicInSquadron + numMultipliedInSquadron;
                List<StageEnemyGroup> squadronGroup_1p = new List<StageEnemyGroup>(numMultipliedInSquadron);
                List<StageEnemyGroup> squadronGroup_1_inSquadron = new List<StageEnemyGroup>(numBasicInSquadron);

                // Each multiplied-kind enemy is drawn at random from the remaining pool entries
                // and becomes its own group of one with length 8. Every entry is equally likely to
                // be picked, whatever its remaining count.
                for (int j = 0; j < numMultipliedInSquadron; j++)
                {
                    StageEnemyGroup group = squadronGroup_1p_multiplied[Random.Range(0, squadronGroup_1p_multiplied.Count)];
                    StageEnemyGroup newGroup = new StageEnemyGroup();
                    newGroup.type = group.type;
                    newGroup.isNewSquadron = false;
                    newGroup.length = 8;
                    newGroup.num = 1;
                    squadronGroup_1_inSquadron.Add(newGroup); //!
                    group.num -= 1;
                    if (group.num <= 0)
                    {
                        squadronGroup_1p_multiplied.Remove(group);
                    }
                }

                EnemyAffinityMatrixData aff = EnemyAffinityMatrixData.instance;
                List<EnemyData> enemyDatasAlreadyInSquadron = new List<EnemyData>();
                for (int j = 0; j < numBasicInSquadron; j++)
                {
                    StageEnemyGroup currentCandidate = null;
                    EnemyAffinityMatrixData.Affinity currentAffinity = EnemyAffinityMatrixData.Affinity.None;
                    // Tries up to 10 random candidates for each basic slot. A candidate's affinity
                    // is the minimum of its affinity with every enemy already in this squadron.
                    // The minimum starts from Always, so Always is the best possible score and
                    // ends the search. A later candidate with equal or higher affinity replaces
                    // the current one.
                    for (int k = 0; k < 10; k++)
                    {
                        StageEnemyGroup candidate = squadronGroup_1_basic[Random.Range(0, squadronGroup_1_basic.Count)];
                        EnemyAffinityMatrixData.Affinity candidateAffinity = EnemyAffinityMatrixData.Affinity.Always;
                        EnemyData enemyData = InventoryData.instance.GetEnemyByType(candidate.type);
                        for (int l = 0; l < enemyDatasAlreadyInSquadron.Count; l++)
                        {
                            EnemyData enemyDataInSquadron = enemyDatasAlreadyInSquadron[l];
                            // Arguments are ordered with the enemy already in the squadron first
                            // and the candidate second.
                            EnemyAffinityMatrixData.Affinity affinityInSquadron = aff.GetAffinity(enemyDataInSquadron.group, enemyData.group);
                            candidateAffinity = (EnemyAffinityMatrixData.Affinity)Mathf.Min((int)candidateAffinity, (int)affinityInSquadron);
                        }

                        if (currentCandidate == null || candidateAffinity >= currentAffinity)
                        {
                            currentCandidate = candidate;
                            currentAffinity = candidateAffinity;
                            if (currentAffinity == EnemyAffinityMatrixData.Affinity.Always)
                            {
                                break;
                            }
                        }
                    }

                    StageEnemyGroup newGroup = new StageEnemyGroup();
                    newGroup.type = currentCandidate.type;
                    newGroup.isNewSquadron = false;
                    newGroup.length = 8;
                    newGroup.num = 1;
                    squadronGroup_1p.Add(newGroup); //!
                    enemyDatasAlreadyInSquadron.Add(InventoryData.instance.GetEnemyByType(currentCandidate.type));
                    currentCandidate.num -= 1;
                    if (currentCandidate.num <= 0)
                    {
                        squadronGroup_1_basic.Remove(currentCandidate);
                    }
                }

                // Interleaves the two kinds: curve grows by chanceH each slot, and a
                // squadronGroup_1p entry is placed only once curve reaches chanceP, which then
                // lowers curve. Example with 2 of each: chanceP is 0.22 and chanceH is 0.2. Slot 0
                // (curve 0) and slot 1 (curve 0.2) take squadronGroup_1_inSquadron entries. That
                // list is then empty, so slots 2 and 3 take squadronGroup_1p entries.
                float chanceP = 0.66f / (numBasicInSquadron + 1);
                float chanceH = 1.0f / (numTotalInSquadron + 1);
                float curve = 0;
                for (int j = 0; j < numTotalInSquadron; j++)
                {
                    if ((squadronGroup_1_inSquadron.Count == 0) || ((squadronGroup_1p.Count > 0) && curve >= chanceP))
                    {
                        StageEnemyGroup stg = squadronGroup_1p[Random.Range(0, squadronGroup_1p.Count)];
                        squadronGroup_1p.Remove(stg);
                        squadronGroup_1.Add(stg); //!
                        // Whichever enemy lands first in a squadron is flagged as the squadron's
                        // start, in both branches.
                        if (j == 0)
                        {
                            stg.isNewSquadron = true; //!
                        }

                        curve -= chanceP;
                    }
                    else
                    {
                        StageEnemyGroup stg = squadronGroup_1_inSquadron[Random.Range(0, squadronGroup_1_inSquadron.Count)];
                        squadronGroup_1_inSquadron.Remove(stg);
                        squadronGroup_1.Add(stg); //!
                        if (j == 0)
                        {
                            stg.isNewSquadron = true;
                        }
                    }
                    curve += chanceH;
                }
            }
        }
        else
        {
            // The fixed path keeps stage.enemies in order, so their own isNewSquadron flags decide
            // where squadrons break.
            squadronGroup_1 = new List<StageEnemyGroup>(stage.enemies);
        }

        _numSquadrons = 0;
        // Spans are laid end to end from stage.startOffset, each group.length long. With
        // startOffset 20 and two groups of length 8, the spans are 20 to 28 and 28 to 36.
        int fromDistance = stage.startOffset;
        for (int i = 0; i < squadronGroup_1.Count; i++)
        {
            StageEnemyGroup group = squadronGroup_1[i];
            EnemyInterval interval = new EnemyInterval();
            EnemyData enemyData = InventoryData.instance.GetEnemyByType(group.type);
            // For these enemy types the interval gets a new group whose num comes from the
            // difficulty-lerped range, not from the stage group. The span length still comes from
            // the stage group.
            if (enemyData.isMultipleInstanceByDifficultyLerp)
            {
                StageEnemyGroup newGroup = new StageEnemyGroup(group);
                newGroup.num = enemyData.multipleInstanceByDifficultyLerpRange.LerpByGameDifficulty();
                interval.group = newGroup;
            }
            else
            {
                interval.group = group;
            }
            interval.fromDistance = fromDistance;
            interval.toDistance = fromDistance + group.length;
            _enemyIntervals.Add(interval);
            fromDistance = interval.toDistance;

            // The first interval always opens a squadron, even when it is not flagged.
            if (i == 0 || group.isNewSquadron)
            {
                _numSquadrons++;
            }
        }
    }

    public GameObject[] GetEnemiesInScene()
    {
        return GameObject.FindGameObjectsWithTag("Enemy");
    }

    void Update()
    {
        _elapsedTimeFromLastSquadronCleared += Time.deltaTime;

        if (GameManager.instance.GetCurrentState() == GameManager.State.Play)
        {
            if (_enemyIntervals.Count > 0)
            {
                bool spawn = true;
                // If any enemy is still present, nothing spawns and the spawn distance does not
                // advance. Once the scene is empty, the clear is counted and spawning resumes in
                // the same frame.
                if (_currentSquadronDidFinishSpawning)
                {
                    GameObject[] enemies = GetEnemiesInScene();
                    if (enemies.Length > 0)
                    {
                        spawn = false;
                    }
                    else
                    {
                        _numSquadronsCleared++;
                        _elapsedTimeFromLastSquadronCleared = 0;
                        EventManager.instance.onEnemySquadronCleared.Invoke();
                    }
                }

                if (spawn)
                {
                    _currentSquadronDidFinishSpawning = false;

                    _spawnDistance += terrain.deltaDistance;
                    EnemyInterval interval = _enemyIntervals[0];
                    if (interval.currentIndex < interval.group.num)
                    {
                        int index = interval.GetIndexForDistance(_spawnDistance);
                        // At most one enemy spawns per frame, so several fractions passed at once
                        // are spawned over the following frames.
                        if (index >= interval.currentIndex)
                        {
                            InstantiateEnemy(interval.group.type, interval.group.extraData);
                            interval.currentIndex++;
                        }
                    }
                    else
                    {
                        // An interval is removed only on the frame after its last enemy spawned.
                        // The pause flag is set only when the following interval opens a new
                        // squadron.
                        _enemyIntervals.RemoveAt(0);
                        if ((_enemyIntervals.Count > 0) && _enemyIntervals[0].group.isNewSquadron)
                        {
                            _currentSquadronDidFinishSpawning = true;
                        }
                    }
                }
            }
            else
            {
                // After the last interval is gone, the final squadron counts as cleared when no
                // enemies remain.
                if (!_lastSquadronCleared)
                {
                    if (instance.GetEnemiesInScene().Length == 0)
                    {
                        _numSquadronsCleared++;
                        _elapsedTimeFromLastSquadronCleared = 0;
                        EventManager.instance.onEnemySquadronCleared.Invoke();
                        _lastSquadronCleared = true;
                    }
                }
            }

            _elapsed += Time.deltaTime;
        }
    }

    /// <summary>
    /// Counts only enemies not yet spawned in pending intervals; enemies alive in the scene are not
    /// included.
    /// </summary>
    public int GetNumRemainingEnemies()
    {
        int numRemaining = 0;
        for (int i = 0; i < _enemyIntervals.Count; i++)
        {
            EnemyInterval interval = _enemyIntervals[i];
            numRemaining += (interval.group.num - interval.currentIndex);
        }
        return numRemaining;
    }

    /// <summary>
    /// Picks one of the type's prefabs at random, hands extraData to its Enemy component, and
    /// returns the new transform. It returns null when the type has no data or no prefabs.
    /// </summary>
    public Transform InstantiateEnemy(Enemy.Type type, Enemy.ExtraData extraData = null)
    {
        EnemyData enemyData = InventoryData.instance.GetEnemyByType(type);
        if (enemyData != null)
        {
            if (enemyData.prefabs.Length > 0)
            {
                Transform pref = enemyData.prefabs[Random.Range(0, enemyData.prefabs.Length)];
                Enemy enemy = Instantiate(pref).GetComponent<Enemy>();
                enemy.extraData = extraData;
                return enemy.transform;
            }
        }
        return null;
    }
}
