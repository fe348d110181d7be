/*
 * Bandana item asset that adds a ribbon color, reports the Bandana item type, and derives its
 * DeltaDNA name from ident with the fixed type CABEZA.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Bandana", menuName = "Data/Mambo/Item/Bandana", order = 1)]
public class BandanaData : PlayerItemData
{
    /// <summary>
    /// Defaults to white when an asset leaves it unset.
    /// </summary>
    public Color ribbonColor = Color.white;

    public override Type GetItemType()
    {
        return PlayerItemData.Type.Bandana;
    }

    public override string GetDeltaDNAName()
    {
        // For example, "BandanaRed" loses "Bandana" and becomes "red".
        string result = this.ident.Replace("Bandana", string.Empty);
        result = char.ToLowerInvariant(result[0]) + result.Substring(1);
        return result;
    }

    public override string GetDeltaDNAType()
    {
        return "CABEZA";
    }
}
