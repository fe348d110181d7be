/*
 * Skill asset holding a type, an icon and a name key, read in the current language.
 */
using UnityEngine;
using SmartLocalization;

[CreateAssetMenu(fileName = "Skill", menuName = "Data/Skill", order = 1)]
public class SkillData : ScriptableObject
{
    /// <summary>
    /// Assets store these numbers, so changing one changes what existing assets hold.
    /// </summary>
    public enum Type
    {
        Magnet = 10,
        AimLaser = 20,
        FastReload = 30,
        IncreaseMag = 40,
        DoubleJump = 50,
        LaserBeam = 60
    }

    public Type type;
    public string keyName;
    public Sprite icon;

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue(keyName);
    }
}
