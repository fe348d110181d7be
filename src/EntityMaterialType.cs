/// <summary>
/// What an enemy or vehicle is made of.
/// </summary>
public enum EntityMaterialType
{
    Metal = 10
}
