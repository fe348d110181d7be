/*
 * Describes one vehicle option as an editor-created asset with an ident, a type, an icon and
 * localization keys that are looked up when the name or description is requested.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using SmartLocalization;

[CreateAssetMenu(menuName = "Data/Vehicle", fileName = "Vehicle" , order = 1)]
public class VehicleData : ScriptableObject
{
    public enum Type
    {
        OnFoot = 10,
        Horse = 20,
        IronArmor = 30,
        Motorbike = 40,
        Jetski = 50,            
    }

    public string ident;
    public Type type;

    public string keyName;
    public string keyDescription;

    public Sprite icon;

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue( keyName );
    }

    public string GetLocalizedDescription()
    {
        return LanguageManager.Instance.GetTextValue( keyDescription );
    }
}
