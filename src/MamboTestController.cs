/*
 * Holds one outfit and copies it to every MamboTest in mambos, so all previews show the same
 * parts, and sets the global time scale each frame from timeScale. Each property setter stores its
 * value and then pushes the whole outfit to every preview, restarting their animations. Start
 * fills each empty slot with the first entry of the matching InventoryData list through those
 * setters, then pushes the outfit once more.
 */
using UnityEngine;

public class MamboTestController : MonoBehaviour
{
	[HideInInspector]
	public HeadData _head;
	[HideInInspector]
	public GlassesData _glasses;
	/// <summary>
	/// Used as trunkBody data on every preview; unlike the other slots, it has no property and no
	/// default from the inventory.
	/// </summary>
	public TrunkData trunkNude;
	[HideInInspector]
	public TrunkData _trunk;
	[HideInInspector]
	public ArmorData _armor;
	[HideInInspector]
	public BandanaData _bandana;
	[HideInInspector]
	public LegsData _legs;
	[HideInInspector]
	public BootsData _boots;
	[HideInInspector]
	public WeaponData _weapon;
	[HideInInspector]
	public GrenadeData _grenade;

	/// <summary>
	/// Every entry must be non-null whenever a setter or ResetAnimation runs.
	/// </summary>
	public MamboTest[] mambos;

	/// <summary>
	/// Time.timeScale is overwritten every frame while this component is enabled, so other writes
	/// to it do not last.
	/// </summary>
	[Range(0.1f, 1f)]
	public float timeScale = 0.5f;

	void Start()
	{
		// Each assignment goes through the property setter, so every filled slot already triggers
		// a full reset of all previews.
		if (head == null)
		{
			head = InventoryData.instance.heads[0];
		}
		if (glasses == null)
		{
			glasses = InventoryData.instance.glasses[0];
		}
		if (trunk == null)
		{
			trunk = InventoryData.instance.trunks[0];
		}
		if (armor == null)
		{
			armor = InventoryData.instance.armors[0];
		}
		if (bandana == null)
		{
			bandana = InventoryData.instance.bandanas[0];
		}
		if (legs == null)
		{
			legs = InventoryData.instance.legs[0];
		}
		if (boots == null)
		{
			boots = InventoryData.instance.boots[0];
		}
		if (weapon == null)
		{
			weapon = InventoryData.instance.weapons[0];
		}
		if (grenade == null)
		{
			grenade = InventoryData.instance.grenades[0];
		}

		ResetAnimation();
	}

	void Update()
	{
		Time.timeScale = timeScale;
	}

	/// <summary>
	/// Every setter below follows the same pattern of storing the value and then calling
	/// ResetAnimation; writing the backing field directly skips the reset.
	/// </summary>
	public HeadData head
	{
		get
		{
			return _head;
		}
		set
		{
			_head = value;
			ResetAnimation();
		}
	}

	public GlassesData glasses
	{
		get
		{
			return _glasses;
		}
		set
		{
			_glasses = value;
			ResetAnimation();
		}
	}

	public TrunkData trunk
	{
		get
		{
			return _trunk;
		}
		set
		{
			_trunk = value;
			ResetAnimation();
		}
	}

	public ArmorData armor
	{
		get
		{
			return _armor;
		}
		set
		{
			_armor = value;
			ResetAnimation();
		}
	}

	public BandanaData bandana
	{
		get
		{
			return _bandana;
		}
		set
		{
			_bandana = value;
			ResetAnimation();
		}
	}

	public LegsData legs
	{
		get
		{
			return _legs;
		}
		set
		{
			_legs = value;
			ResetAnimation();
		}
	}

	public BootsData boots
	{
		get
		{
			return _boots;
		}
		set
		{
			_boots = value;
			ResetAnimation();
		}
	}

	public WeaponData weapon
	{
		get
		{
			return _weapon;
		}
		set
		{
			_weapon = value;
			ResetAnimation();
		}
	}

	public GrenadeData grenade
	{
		get
		{
			return _grenade;
		}
		set
		{
			_grenade = value;
			ResetAnimation();
		}
	}

	/// <summary>
	/// Copies all slots to each preview, null ones included, before resetting it.
	/// </summary>
	public void ResetAnimation()
	{
		for (int i = 0; i < mambos.Length; i++)
		{
			mambos[i].headData = this.head;
			mambos[i].glassesData = this.glasses;
			mambos[i].trunkBodyData = this.trunkNude;
			mambos[i].trunkData = this.trunk;
			mambos[i].armorData = this.armor;
			mambos[i].bandanaData = this.bandana;
			mambos[i].legsData = this.legs;
			mambos[i].bootsData = this.boots;
			mambos[i].weaponData = this.weapon;
			mambos[i].grenadeData = this.grenade;
			mambos[i].ResetAnimation();
		}
	}
}
