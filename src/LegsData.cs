/*
 * Legs item asset that reports the Legs item type, a DeltaDNA name built from ident, and the fixed
 * DeltaDNA type PANTALONES.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Legs", menuName = "Data/Mambo/Item/Legs", order = 1)]
public class LegsData : PlayerItemData
{
    public override Type GetItemType()
    {
        return PlayerItemData.Type.Legs;
    }

    public override string GetDeltaDNAName()
    {
        // Every "Legs" is removed and the first letter is lowercased, so "LegsCamo" becomes
        // "camo".
        string result = this.ident.Replace("Legs", string.Empty);
        result = char.ToLowerInvariant(result[0]) + result.Substring(1);
        return result;
    }

    public override string GetDeltaDNAType()
    {
        return "PANTALONES";
    }
}
