/*
 * Head item asset that reports the Head item type, a DeltaDNA name built from ident, and the fixed
 * DeltaDNA type NOTAPPLY.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Head", menuName = "Data/Mambo/Item/Head", order = 1)]
public class HeadData : PlayerItemData
{
    public override Type GetItemType()
    {
        return PlayerItemData.Type.Head;
    }
    
    public override string GetDeltaDNAName()
    {
        // Removes every "Head" from ident and lowercases the first letter, so "HeadCap" becomes
        // "cap".
        string result = this.ident.Replace("Head", string.Empty);
        result = char.ToLowerInvariant(result[0]) + result.Substring(1);
        return result;
    }

    public override string GetDeltaDNAType()
    {
        return "NOTAPPLY";
    }
}
