/*
 * Drives one entry in the item scroll list. UpdateStats redraws it from a PlayerItemData and its
 * progress: the name, the preview for the item's type, ammo and DPS for weapons, the equipped and
 * new markers, the level widgets and the blueprint upgrade state. Assigning item or skin redraws
 * at once. While enabled, the entry listens on EventManager and redraws only for events about its
 * own item, compared by reference. OnClick broadcasts the entry, and the resulting selection event
 * reaches every entry so each one sets its own highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScrollItem : MonoBehaviour
{
	private PlayerItemData _item = null;
	private PlayerItemData.PlayerItemSkin _skin = null;

	public Text textName;
	public Text textAmmo;
	public Text textSubtype;
	public Text textUpgradeBlueprints;
	public Image imageBackgroundGlow;
	public Image imageButtonBackground;
	public Image imageSelected;
	public Image imageEquiped;
	public Image imageCanEquip;
	public Image imageAmmo;
	public Outline previewOutline;
	public UIItemLevel levelContainer;
	public UIItemLevelBars levelBars;
	public UIDps dps;
	public UINotification notification;

	public Transform blueprintsLocked;
	public Transform blueprintsUpgradeComplete;
	public Transform blueprintsUpgradeUncomplete;
	public Transform blueprintsUpgradeMax;

	public Image weaponPreview;
	public UIPreview bandanaPreview;
	public UIPreview glassesPreview;
	public UIPreview trunkPreview;
	public UIPreview armorPreview;
	public UIPreview legsPreview;
	public UIPreview bootsPreview;
	public Image grenadePreview;

	public CanvasGroup canvasGroup;


	/// <summary>
	/// Setting the item redraws immediately, so every serialized reference must already be wired
	/// when this is assigned.
	/// </summary>
	public PlayerItemData item
	{
		get
		{
			return _item;
		}
		set
		{
			_item = value;
			UpdateStats();
		}
	}

	public PlayerItemData.PlayerItemSkin skin
	{
		get
		{
			return _skin;
		}
		set
		{
			_skin = value;
			UpdateStats();
		}
	}


	/// <summary>
	/// Listeners are added here and removed in OnDisable, so a disabled entry ignores events and
	/// catches up through the deferred redraw when it is enabled again.
	/// </summary>
	void OnEnable()
	{
		EventManager.instance.onItemScrollSelected.AddListener(OnItemScrollSelected);
		EventManager.instance.onItemEquipped.AddListener(OnItemEquipped);
		EventManager.instance.onItemUpgraded.AddListener(OnItemUpgraded);
		EventManager.instance.onBlueprintRewardCollected.AddListener(OnBlueprintRewardCollected);
		EventManager.instance.onPlayerItemUnlockedEvent.AddListener(OnPlayerItemUnlockedEvent);
		EventManager.instance.onBlueprintCraftedEvent.AddListener(OnBlueprintCraftedEvent);

		imageSelected.gameObject.SetActive(false);
		StartCoroutine(UpdateStatsCoroutine());
	}

	private System.Collections.IEnumerator UpdateStatsCoroutine()
	{
		// Redraws after the current frame is rendered, so values assigned later in the same frame
		// are picked up as well.
		yield return new WaitForEndOfFrame();
		UpdateStats();
	}

	void OnDisable()
	{
		EventManager.instance.onItemScrollSelected.RemoveListener(OnItemScrollSelected);
		EventManager.instance.onItemEquipped.RemoveListener(OnItemEquipped);
		EventManager.instance.onItemUpgraded.RemoveListener(OnItemUpgraded);
		EventManager.instance.onBlueprintRewardCollected.RemoveListener(OnBlueprintRewardCollected);
		EventManager.instance.onPlayerItemUnlockedEvent.RemoveListener(OnPlayerItemUnlockedEvent);
		EventManager.instance.onBlueprintCraftedEvent.RemoveListener(OnBlueprintCraftedEvent);
	}

	public void OnClick()
	{
		EventManager.instance.onItemScrollClicked.Invoke(this);
	}

	/// <summary>
	/// The matching entry clears its item's isNew flag, hides the notification, shows the selected
	/// frame and hides the glow; every other entry shows the glow and hides the frame.
	/// </summary>
	public void OnItemScrollSelected(PlayerItemData selectedItem)
	{
		if (selectedItem == _item)
		{
			PlayerStats.PlayerItemProgress progress = _item.GetProgress();
			progress.isNew = false;
			notification.gameObject.SetActive(false);
		}

		imageSelected.gameObject.SetActive(selectedItem == _item);
		imageBackgroundGlow.gameObject.SetActive(selectedItem != _item);
	}

	public void OnItemEquipped(PlayerItemData equipped)
	{
		// Each entry tests the equipped item against its own, so the mark moves off the previously
		// equipped entry in the same broadcast.
		imageEquiped.gameObject.SetActive(equipped == _item);
	}

	private void OnItemUpgraded(PlayerItemData upgradedItem)
	{
		if (_item == upgradedItem)
		{
			UpdateStats();
		}
	}

	private void OnBlueprintRewardCollected(Blueprint blueprint)
	{
		// Only PlayerItem blueprints for this item trigger a redraw; other blueprint types are
		// ignored even if playerItem matches.
		if (blueprint.blueprintType == Blueprint.Type.PlayerItem && blueprint.playerItem == item)
		{
			UpdateStats();
		}
	}

	private void OnPlayerItemUnlockedEvent(PlayerItemData anItem)
	{
		if (anItem == item)
		{
			UpdateStats();
		}
	}

	private void OnBlueprintCraftedEvent(Blueprint blueprint)
	{
		if (blueprint.playerItem == item)
		{
			UpdateStats();
		}
	}

	private void UpdateStats()
	{
		if (_item != null)
		{
			PlayerStats.PlayerItemProgress progress = _item.GetProgress();
			bool equipped = PlayerStats.instance.IsEquipped(_item);

			// At most one of the eight preview objects is active, the one matching the item type.
			weaponPreview.gameObject.SetActive(_item.GetItemType() == PlayerItemData.Type.Weapon);
			bandanaPreview.gameObject.SetActive(_item.GetItemType() == PlayerItemData.Type.Bandana);
			glassesPreview.gameObject.SetActive(_item.GetItemType() == PlayerItemData.Type.Glasses);
			trunkPreview.gameObject.SetActive(_item.GetItemType() == PlayerItemData.Type.Trunk);
			armorPreview.gameObject.SetActive(_item.GetItemType() == PlayerItemData.Type.Armor);
			legsPreview.gameObject.SetActive(_item.GetItemType() == PlayerItemData.Type.Legs);
			bootsPreview.gameObject.SetActive(_item.GetItemType() == PlayerItemData.Type.Boots);
			grenadePreview.gameObject.SetActive(_item.GetItemType() == PlayerItemData.Type.Grenade);

			// Equipping counts as seeing the item, so isNew is cleared on the progress object
			// itself, not just hidden.
			if (equipped)
			{
				progress.isNew = false;
			}
			notification.isUpgrade = false;
			notification.gameObject.SetActive(progress.isNew && !equipped);

			// Weapons get ammo text and icon, a fire-action subtype with its colour, a sprite
			// preview and the DPS widget; other types hide these and keep only the subtype colour.
			if (_item.GetItemType() == PlayerItemData.Type.Weapon)
			{
				WeaponData weapon = (WeaponData)_item;
				textAmmo.enabled = true;
				imageAmmo.enabled = true;
				textAmmo.text = weapon.ammo.GetLocalizedName();
				imageAmmo.sprite = weapon.ammo.icon;
				textSubtype.text = weapon.GetFireActionLocalizedName();
				textSubtype.color = weapon.GetFireActionTextColor();
				weaponPreview.sprite = _item.scrollSprite;
				weaponPreview.material = _item.scrollMaterial;
				dps.gameObject.SetActive(true);
				dps.weapon = weapon;
			}
			else
			{
				textAmmo.enabled = false;
				imageAmmo.enabled = false;
				dps.gameObject.SetActive(false);
				textSubtype.text = string.Empty;
				textSubtype.color = _item.colorSubType;

				// Pairs this item with the current skin, which may be null; each preview refreshes
				// its whole set before receiving it. Grenades use a plain sprite and ignore the
				// skin.
				PlayerStats.PlayerEquipment equipment = new PlayerStats.PlayerEquipment(_item, _skin);
				switch (_item.GetItemType())
				{
				case PlayerItemData.Type.Armor:
					armorPreview.UpdateAllEquipmentSet();
					armorPreview.SetEquipment(equipment);
					break;

				case PlayerItemData.Type.Bandana:
					bandanaPreview.UpdateAllEquipmentSet();
					bandanaPreview.SetEquipment(equipment);
					break;

				case PlayerItemData.Type.Boots:
					bootsPreview.UpdateAllEquipmentSet();
					bootsPreview.SetEquipment(equipment);
					break;

				case PlayerItemData.Type.Glasses:
					glassesPreview.UpdateAllEquipmentSet();
					glassesPreview.SetEquipment(equipment);
					break;

				case PlayerItemData.Type.Legs:
					legsPreview.UpdateAllEquipmentSet();
					legsPreview.SetEquipment(equipment);
					break;

				case PlayerItemData.Type.Trunk:
					trunkPreview.UpdateAllEquipmentSet();
					trunkPreview.SetEquipment(equipment);
					break;

				case PlayerItemData.Type.Grenade:
					grenadePreview.sprite = _item.scrollSprite;
					grenadePreview.material = _item.scrollMaterial;
					break;
				}
			}

			textName.text = _item.GetLocalizedName();
			imageEquiped.gameObject.SetActive(equipped);
			imageCanEquip.gameObject.SetActive(!equipped && !progress.locked);

			levelContainer.item = _item;
			levelBars.item = _item;

			int blueprintsRequired = progress.GetUpgradeBlueprintsRequired();
			bool canUpgrade = progress.CanUpgrade();
			bool isMaxLevel = (progress.level == _item.maxLevel);

			// Locked shows the locked badge. Below max, an unlocked item shows complete when
			// CanUpgrade holds, otherwise incomplete if any blueprints are required. Max shows
			// only for items with more than one level. Example: unlocked, level 2 of 5, 3 of 10
			// collected: incomplete badge with "3/10".
			blueprintsLocked.gameObject.SetActive(progress.locked);
			blueprintsUpgradeComplete.gameObject.SetActive(!progress.locked && !isMaxLevel && canUpgrade);
			blueprintsUpgradeUncomplete.gameObject.SetActive(!progress.locked && !isMaxLevel && !canUpgrade && blueprintsRequired > 0);
			blueprintsUpgradeMax.gameObject.SetActive(isMaxLevel && _item.maxLevel > _item.minLevel);
			// The counter is hidden only for unlocked items at max level.
			textUpgradeBlueprints.gameObject.SetActive(progress.locked || !isMaxLevel);
			textUpgradeBlueprints.text = progress.blueprintsCollected + "/" + blueprintsRequired.ToString();

			canvasGroup.alpha = 1.0f;
			previewOutline.enabled = !progress.locked;
			imageBackgroundGlow.color = progress.locked ? new Color(0.5f, 0.5f, 0.5f, 0.5f) : new Color(1.0f, 0.65f, 0.0f, 0.5f);

			// Locked items draw every preview at 0.65 opacity, unlocked ones at 1; the sprite
			// previews keep their RGB.
			weaponPreview.color = GetColorWithAlpha(weaponPreview.color, progress.locked ? 0.65f : 1.0f);
			grenadePreview.color = GetColorWithAlpha(grenadePreview.color, progress.locked ? 0.65f : 1.0f);

			bandanaPreview.canvasGroup.alpha = glassesPreview.canvasGroup.alpha = trunkPreview.canvasGroup.alpha = armorPreview.canvasGroup.alpha = legsPreview.canvasGroup.alpha = bootsPreview.canvasGroup.alpha = progress.locked ? 0.65f : 1.0f;
		}
	}

	/// <summary>
	/// Returns src with only alpha replaced: (1, 0.5, 0, 1) with 0.65 gives (1, 0.5, 0, 0.65).
	/// </summary>
	private Color GetColorWithAlpha(Color src, float alpha)
	{
		return new Color(src.r, src.g, src.b, alpha);
	}

}
