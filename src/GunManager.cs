using UnityEngine;

/// <summary>
/// Holds the gun prefabs that are not carried by a weapon: the dummy that carries contact damage
/// and the big explosion.
/// </summary>
public class GunManager : MonoBehaviour
{
    public static GunManager instance = null;

    public Transform gunDummy;
    public Transform gunExplosionBig;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
