using UnityEngine;
using SmartLocalization;

[CreateAssetMenu(fileName = "Rarity", menuName = "Data/Rarity", order = 1)]
public class RarityData : ScriptableObject
{
    /// <summary>
    /// Ordered from the most common up; crates and sorting compare these values.
    /// </summary>
    public enum Type
    {
        Common = 10,
        Rare = 20,
        Epic = 30,
        Legendary = 40
    }

    public Type type;
    public string keyName;
    public Color color = Color.white;
    public Material saturationMaterial;

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue(keyName);
    }
}
