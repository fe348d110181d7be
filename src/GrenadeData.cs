/*
 * Grenade item asset holding a Gun, a HUD sprite and a fire sound, plus its item type, an
 * ident-based DeltaDNA name and the fixed type GRANADA.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Grenade", menuName = "Data/Mambo/Item/Grenade", order = 1)]
public class GrenadeData : PlayerItemData
{
    public Gun gun;
    public Sprite hud;
    public AudioClip audioClipOnFire;

    public override Type GetItemType()
    {
        return PlayerItemData.Type.Grenade;
    }

    public override string GetDeltaDNAName()
    {
        // Every "Grenade" is removed and the first letter is lowercased, so "GrenadeSmoke" becomes
        // "smoke".
        string result = this.ident.Replace("Grenade", string.Empty);
        result = char.ToLowerInvariant(result[0]) + result.Substring(1);
        return result;
    }

    public override string GetDeltaDNAType()
    {
        return "GRANADA";
    }
}
