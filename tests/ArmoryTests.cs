using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Armory (job 19): UIArmory with UIArmoryCategoryButton, UIItemsScroll on its ScrollPool and
/// ScrollRectSnap, UIScrollItem and UIPreview.
/// </summary>
public class ArmoryTests
{
	static readonly Sprite body = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));

	/// <summary>
	/// Previews are drawn over the body sprite every scene gives them.
	/// </summary>
	static void GiveBodySprites(Component root)
	{
		foreach (UIPreview preview in root.GetComponentsInChildren<UIPreview>(true))
		{
			preview.baseImage.sprite = body;
		}
	}

	static UIArmory Armory()
	{
		UIArmory armory = MenuScene.Build<UIArmory>("Armory", false);
		UIItemsScroll items = armory.scroll;
		items.scroll = items.scrollSnap.scroll;
		items.scrollPool.container = items.scroll.content;
		UIScrollItem itemPrefab = MenuScene.Prefab<UIScrollItem>("ScrollItem");
		GiveBodySprites(itemPrefab);
		items.scrollPool.scrollItemPrefab = itemPrefab.transform;
		UIPreview bodyPreview = MenuScene.Build<UIPreview>("BodyPreview", false);
		bodyPreview.transform.SetParent(armory.categoryPanel.fullPreview, false);
		bodyPreview.gameObject.SetActive(true);
		GiveBodySprites(armory);
		return armory;
	}

	/// <summary>
	/// A category button of the armory's list, pressed.
	/// </summary>
	static void PressCategory(PlayerItemData.Type type)
	{
		UIArmoryCategoryButton category = MenuScene.Build<UIArmoryCategoryButton>(type + "Category");
		category.itemType = type;
		MenuScene.OnClick(category.button, category.OnButtonClick);
		MenuScene.Press(category.button);
		MenuScene.Frames(0.5f);
	}

	static UIScrollItem[] Entries(UIArmory armory)
	{
		int count = armory.scroll.scrollSnap.GetNumActiveChildren();
		UIScrollItem[] entries = new UIScrollItem[count];
		for (int i = 0; i < count; i++)
		{
			entries[i] = armory.scroll.scroll.content.GetChild(i).GetComponent<UIScrollItem>();
		}
		return entries;
	}

	[Fact]
	public void ItemsAndSkinsAreListedByCategoryAndEquippingChangesTheProfile()
	{
		PlayerStats stats = MenuScene.Services();
		PlayerItemData pistol = InventoryData.instance.defaultWeapon;
		PlayerItemData shotgun = InventoryData.instance.GetItemByIdent("WeaponShotgun");
		shotgun.GetProgress().locked = false;
		shotgun.GetProgress().isNew = true;
		UIArmory armory = Armory();
		MenuManager manager = MenuScene.MenuCanvas((MenuManager.Type.Armory, armory));

		// Weapons: one entry each, the equipped one marked and the new one flagged.
		manager.Push(MenuManager.Type.Armory);
		PressCategory(PlayerItemData.Type.Weapon);
		UIScrollItem[] weapons = Entries(armory);
		Assert.Equal(2, weapons.Length);
		UIScrollItem pistolEntry = System.Array.Find(weapons, e => e.item == pistol);
		UIScrollItem shotgunEntry = System.Array.Find(weapons, e => e.item == shotgun);
		Assert.True(pistolEntry.imageEquiped.gameObject.activeSelf);
		Assert.False(shotgunEntry.imageEquiped.gameObject.activeSelf);
		Assert.True(shotgunEntry.notification.gameObject.activeSelf);

		// A tap snaps the list to the entry and selects it, which clears its new flag.
		MenuScene.OnClick(shotgunEntry.GetComponent<Button>() ?? shotgunEntry.gameObject.AddComponent<Button>(), shotgunEntry.OnClick);
		MenuScene.Press(shotgunEntry.GetComponent<Button>());
		MenuScene.Frames(0.5f);
		Assert.True(shotgunEntry.imageSelected.gameObject.activeSelf);
		Assert.False(shotgun.GetProgress().isNew);
		Assert.False(shotgunEntry.notification.gameObject.activeSelf);

		// Equipping (as the equip buttons do) changes the profile and the marks follow.
		stats.Equip(shotgun);
		stats.Save();
		EventManager.instance.onItemEquipped.Invoke(shotgun);
		Assert.True(shotgunEntry.imageEquiped.gameObject.activeSelf);
		Assert.False(pistolEntry.imageEquiped.gameObject.activeSelf);
		stats.Load();
		Assert.Same(shotgun, stats.equippedWeapon.item);

		// Bandanas: one entry per skin.
		PressCategory(PlayerItemData.Type.Bandana);
		PlayerItemData bandana = InventoryData.instance.defaultBandana;
		UIScrollItem[] bandanaEntries = Entries(armory);
		Assert.Equal(bandana.skins.Count, bandanaEntries.Length);
		Assert.Same(bandana.skins[1], bandanaEntries[1].skin);
		Assert.Equal(bandana.GetLocalizedName(), bandanaEntries[1].textName.text);
	}
}
