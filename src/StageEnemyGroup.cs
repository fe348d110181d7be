using UnityEngine;

/// <summary>
/// num enemies of one type spread over length units of stage; isNewSquadron starts a squadron.
/// </summary>
[System.Serializable]
public class StageEnemyGroup
{
    public Enemy.Type type;
    public int num;
    public int length;
    public bool isNewSquadron;
    public Enemy.ExtraData extraData = new Enemy.ExtraData();

    public StageEnemyGroup()
    {
    }

    /// <summary>
    /// Copies the values; the extra data is shared with the source.
    /// </summary>
    public StageEnemyGroup(StageEnemyGroup group)
    {
        type = group.type;
        num = group.num;
        length = group.length;
        isNewSquadron = group.isNewSquadron;
        extraData = group.extraData;
    }
}
