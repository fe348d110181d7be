/*
 * Asset holding one ammunition kind's settings (type, sound effect prefab, icons, shot count) and
 * resolving its display name by looking up keyName through the localization manager.
 */
using UnityEngine;
using SmartLocalization;

[CreateAssetMenu(fileName = "Ammo", menuName = "Data/Ammo", order = 1)]
public class AmmoData : ScriptableObject
{
    public enum AmmoType
    {
        Bullet = 10,
        Cartridge = 20,
        Flame = 30,
        Rocket = 40
    }

    public AmmoType ammoType;
    public string ident;
    public string keyName;   
    public Transform sfx;
    public Sprite icon;
    public Sprite hud;

    public int shots = 1;

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue(keyName);
    }
}
