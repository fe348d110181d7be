/*
 * Asset storing a symmetric affinity table between enemy groups, loaded lazily from Resources and
 * cached as a singleton. Each group is mapped to a row and column index through _indices, and the
 * square table is flattened into one serialized array. Reads and writes first translate both
 * groups to indices; a group with no index reads as None, and writes to it are ignored.
 * ResizeMatrix rebuilds the index list from every GroupType value and copies the old affinities
 * across, so the table can follow changes to the enum.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyAffinityMatrix", menuName = "Data/EnemyAffinityMatrix", order = 1)]
public class EnemyAffinityMatrixData : ScriptableObject
{
    [System.Serializable]
    public class Matrix
    {
        [SerializeField]
        private int _dimension;
        [SerializeField]
        private Affinity[] _values;

        public Matrix(int dimension)
        {
            _dimension = dimension;
            _values = new Affinity[dimension * dimension];
        }

        /// <summary>
        /// Row-major flat storage: in a 4×4 table, element (2, 3) sits at 2 * 4 + 3 = 11.
        /// </summary>
        private int GetIndex(int x, int y)
        {
            return x * _dimension + y;
        }

        public Affinity GetValue(int x, int y)
        {
            var index = GetIndex(x, y);
            // An index past the end of the array reads as None instead of throwing.
            if (index < _values.Length)
            {
                return _values[index];
            }
            return Affinity.None;
        }

        public void SetValue(int x, int y, Affinity value)
        {
            var index = GetIndex(x, y);
            // Writes past the end of the array are silently dropped.
            if (index < _values.Length)
            {
                _values[index] = value;
            }
        }
    }

    [System.Serializable]
    public class GroupIndexPair
    {
        public Enemy.GroupType Key;
        public int Value;

        public GroupIndexPair()
        {
        }

        public GroupIndexPair(Enemy.GroupType Key, int Value)
        {
            this.Key = Key;
            this.Value = Value;
        }
    }

    public enum Affinity
    {
        None = 0,
        NotGreat = 10,
        Always = 20
    }

    /// <summary>
    /// Maps each group to its row and column in _matrix; lookups scan this list linearly and use
    /// the first matching key.
    /// </summary>
    [SerializeField]
    private GroupIndexPair[] _indices = new GroupIndexPair[1];

    [SerializeField]
    private Matrix _matrix = new Matrix(1);

    private static EnemyAffinityMatrixData _instance = null;
    /// <summary>
    /// The asset at Resources path Data/EnemyAffinityMatrix is loaded on first access and cached;
    /// if the load returns null, it is tried again on the next access.
    /// </summary>
    public static EnemyAffinityMatrixData instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (EnemyAffinityMatrixData)Resources.Load("Data/EnemyAffinityMatrix");
            }
            return _instance;
        }
    }

    private int GetEnemyGroupIndex(Enemy.GroupType g, GroupIndexPair[] groupIndices)
    {
        for (int i = 0; i < groupIndices.Length; i++)
        {
            if (groupIndices[i].Key == g)
            {
                return groupIndices[i].Value;
            }
        }
        // -1 marks a group missing from the list; callers treat it as having no affinity.
        return -1;
    }

    private int GetEnemyGroupIndex(Enemy.GroupType g)
    {
        return GetEnemyGroupIndex(g, _indices);
    }

    /// <summary>
    /// Groups come back in _indices order, which after a resize matches their row and column
    /// numbers.
    /// </summary>
    public Enemy.GroupType[] GetEnemyGroups()
    {
        var groups = new Enemy.GroupType[_indices.Length];
        for (int i = 0; i < _indices.Length; i++)
        {
            groups[i] = _indices[i].Key;
        }
        return groups;
    }

    public Affinity GetAffinity(Enemy.GroupType g1, Enemy.GroupType g2)
    {
        int idx1 = GetEnemyGroupIndex(g1);
        int idx2 = GetEnemyGroupIndex(g2);
        if (idx1 >= 0 && idx2 >= 0)
        {
            return _matrix.GetValue(idx1, idx2);
        }
        return Affinity.None;
    }

    public void SetAffinity(Enemy.GroupType g1, Enemy.GroupType g2, Affinity affinity)
    {
        int idx1 = GetEnemyGroupIndex(g1);
        int idx2 = GetEnemyGroupIndex(g2);
        if (idx1 >= 0 && idx2 >= 0)
        {
            _matrix.SetValue(idx1, idx2, affinity);
            // Writing both (a, b) and (b, a) keeps the table symmetric, so GetAffinity gives the
            // same answer whichever order the groups are passed in.
            _matrix.SetValue(idx2, idx1, affinity);
        }
    }

    public void ResizeMatrix()
    {
        // New indices follow the order Enum.GetValues returns, e.g. the third value gets row and
        // column 2.
        var enumValues = (Enemy.GroupType[]) System.Enum.GetValues(typeof(Enemy.GroupType));
        var oldGroupIndices = _indices;
        var oldMatrix = _matrix;
        _indices = new GroupIndexPair[enumValues.Length];
        _matrix = new Matrix(enumValues.Length);
        for (int i = 0; i < enumValues.Length; i++)
        {
            _indices[i] = new GroupIndexPair(enumValues[i], i);
        }
        for (int i = 0; i < enumValues.Length; i++)
        {
            var g1 = enumValues[i];
            var idx1 = GetEnemyGroupIndex(g1);
            var oldIdx1 = GetEnemyGroupIndex(g1, oldGroupIndices);
            for (int k = 0; k < enumValues.Length; k++)
            {
                var g2 = enumValues[k];
                var idx2 = GetEnemyGroupIndex(g2);
                var oldIdx2 = GetEnemyGroupIndex(g2, oldGroupIndices);
                // Groups that had no old index start at None; existing pairs keep their old value
                // even if their indices moved.
                var affinity = Affinity.None;
                if (oldIdx1 >= 0 && oldIdx2 >= 0)
                {
                    affinity = oldMatrix.GetValue(oldIdx1, oldIdx2);
                }
                _matrix.SetValue(idx1, idx2, affinity);
                _matrix.SetValue(idx2, idx1, affinity);
            }
        }
    }
}
