/*
 * Boots item asset that reports the Boots item type, a DeltaDNA name derived from ident, and the
 * fixed DeltaDNA type BOTAS.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Boots", menuName = "Data/Mambo/Item/Boots", order = 1)]
public class BootsData : PlayerItemData
{
    public override Type GetItemType()
    {
        return PlayerItemData.Type.Boots;
    }

    public override string GetDeltaDNAName()
    {
        // Every "Boots" is removed and the first letter is lowercased, so "BootsDesert" becomes
        // "desert".
        string result = this.ident.Replace("Boots", string.Empty);
        result = char.ToLowerInvariant(result[0]) + result.Substring(1);
        return result;
    }

    public override string GetDeltaDNAType()
    {
        return "BOTAS";
    }
}
