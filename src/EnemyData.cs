/*
 * Asset defining one enemy type: its group, boss flag, prefabs, icon, health multiplier and coin
 * reward. It also holds optional squadron spacing and a difficulty-based instance range, and
 * resolves its name through the localization manager.
 */
using UnityEngine;
using SmartLocalization;

[CreateAssetMenu(fileName = "Enemy", menuName = "Data/Enemy", order = 1)]
public class EnemyData : ScriptableObject
{
    public Enemy.Type type;
    public Enemy.GroupType group;
    public bool boss;
    public string keyName; 
    public Transform[] prefabs;
    public string icon;
    public bool isMultipleInSquadron = false;
    [ConditionalHide("isMultipleInSquadron", true)]
    public int multipleInSquadronSpace = 8;
    public bool isMultipleInstanceByDifficultyLerp = false;
    [ConditionalHide("isMultipleInstanceByDifficultyLerp", true)]
    public RangeInt multipleInstanceByDifficultyLerpRange = new RangeInt(1, 5);
    public float healthFactor = 1.0f;    
    public int coins = 1;

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue(keyName);
    }
}
