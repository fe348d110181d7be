/*
 * Armor item asset that reports the Armor item type and the strings it gives as its DeltaDNA name
 * and type.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Armor", menuName = "Data/Mambo/Item/Armor", order = 1)]
public class ArmorData : PlayerItemData
{
    
    public override Type GetItemType()
    {
        return PlayerItemData.Type.Armor;
    }
    
    public override string GetDeltaDNAName()
    {
        // Removes every "Armor" from ident and lowercases the first letter, so "ArmorSteel"
        // becomes "steel".
        string result = this.ident.Replace("Armor", string.Empty);
        result = char.ToLowerInvariant(result[0]) + result.Substring(1);
        return result;
    }

    public override string GetDeltaDNAType()
    {
        return "ARMADURA";
    }
}
