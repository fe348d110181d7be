/*
 * Glasses item asset that reports the Glasses item type, a DeltaDNA name built from ident, and the
 * fixed DeltaDNA type CARA.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Glasses", menuName = "Data/Mambo/Item/Glasses", order = 1)]
public class GlassesData : PlayerItemData
{
    public override Type GetItemType()
    {
        return PlayerItemData.Type.Glasses;
    }

    public override string GetDeltaDNAName()
    {
        // Drops every "Glasses" from ident and lowercases the first letter, so "GlassesRound"
        // becomes "round".
        string result = this.ident.Replace("Glasses", string.Empty);
        result = char.ToLowerInvariant(result[0]) + result.Substring(1);
        return result;
    }

    public override string GetDeltaDNAType()
    {
        return "CARA";
    }
}
