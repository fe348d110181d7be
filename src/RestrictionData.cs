/*
 * Checks equipment against the restriction by its type. The player's check turns every equipped
 * entry from PlayerStats into its item, then runs the list check on them; the description is
 * formatted fresh from the current language each time.
 */
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

/// <summary>
/// A condition on the equipment to play a special event stage.
/// </summary>
[CreateAssetMenu(fileName = "Restriction", menuName = "Data/Restriction", order = 1)]
public class RestrictionData : ScriptableObject
{
    public enum RestrictionType
    {
        Weapon = 10
    }

    public RestrictionType restrictionType;
    public WeaponData weapon;
    public string keyDescription;
    public Sprite icon;

    /// <summary>
    /// The description's {0} is the weapon's name.
    /// </summary>
    public string GetLocalizedDescription()
    {
        // With no weapon set, {0} becomes an empty string instead of failing.
        return string.Format(LanguageManager.Instance.GetTextValue(keyDescription), weapon != null ? weapon.GetLocalizedName() : string.Empty);
    }

    public bool IsEquipmentMeetingTheRestriction(List<PlayerItemData> equipment)
    {
        switch (restrictionType)
        {
            case RestrictionType.Weapon:
                // A weapon restriction is met only when the set weapon itself is in the list.
                return equipment.Contains(weapon);
        }
        // Any type without a case is always met.
        return true;
    }

    public bool IsPlayerEquipmentMeetingTheRestriction()
    {
        List<PlayerItemData> equipment = PlayerStats.instance.GetAllEquippedItems().ConvertAll<PlayerItemData>(x => x.item);
        return IsEquipmentMeetingTheRestriction(equipment);
    }
}
