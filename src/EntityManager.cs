using UnityEngine;

/// <summary>
/// Holds the prefabs of the items, money, convoy and goal the stage spawns, and the goal base once
/// it has been placed. The player is on the goal base once it has run up to the active base.
/// </summary>
public class EntityManager : MonoBehaviour
{
    public static EntityManager instance = null;

    [Header("Items")]
    public Transform itemCoin;
    public Transform itemVehicle;
    public Transform itemHealth;
    public Transform itemGrenade;
    public Transform itemFastShots;
    public Transform itemInfiniteAmmo;
    public Transform itemRocketLauncher;
    public Transform itemFlameThrower;
    public Transform itemDefuser;
    public Transform itemTime;

    [Header("Player extensions")]
    public Convoy convoy;
    public HealthBar playerExtensionHealthBar;

    private Transform _baseGoal;

    /// <summary>
    /// The goal base stays hidden until the pre-victory run shows it.
    /// </summary>
    public Transform baseGoal
    {
        get { return _baseGoal; }
        set
        {
            _baseGoal = value;
            _baseGoal.gameObject.SetActive(false);
        }
    }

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

    private void Update()
    {
        if (_baseGoal != null && _baseGoal.gameObject.activeInHierarchy)
        {
            Mambo player = Mambo.GetPlayer();
            player.onGoalBase = player.transform.position.x >= _baseGoal.position.x;
        }
    }

    /// <summary>
    /// One coin of value 1 per unit of money, each popping out of the position.
    /// </summary>
    public void InstantiateMoney(int coins, Vector3 position)
    {
        for (int i = 0; i < coins; i++)
        {
            Instantiate(itemCoin, position, Quaternion.identity);
        }
    }

    public ItemDefuser[] GetItemDefusersInScene()
    {
        return FindObjectsOfType<ItemDefuser>();
    }
}
