using UnityEngine;

/// <summary>
/// A mission of a stage with its arguments and what completing it pays.
/// </summary>
[System.Serializable]
public class StageMission
{
    public MissionData data;
    public int arg1;
    public int arg2;
    public int experience;
    public CurrencyPrice prize = new CurrencyPrice();
    public PlayerItemData blueprintItem;
    public int blueprintQuantity;
}
