using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Trunk", menuName = "Data/Mambo/Item/Trunk", order = 1)]
public class TrunkData : PlayerItemData
{
    public override Type GetItemType()
    {
        return PlayerItemData.Type.Trunk;
    }

    /// <summary>
    /// Takes "Trunk" out of the ident and lowercases the first character.
    /// </summary>
    public override string GetDeltaDNAName()
    {
        string result = this.ident.Replace("Trunk", string.Empty);
        result = char.ToLowerInvariant(result[0]) + result.Substring(1);
        return result;
    }

    public override string GetDeltaDNAType()
    {
        return "TORSO";
    }
}
