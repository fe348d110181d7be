using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Armory (job 19): UIArmory with UIArmoryCategoryButton, UIItemsScroll on its ScrollPool and
/// ScrollRectSnap, UIScrollItem, UIPreview, UIArmoryRestrictions and UIItemEdit; equipping through
/// UIRestrictionsPopUp and UIItemEdit.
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

	internal static UIArmory Armory()
	{
		UIArmory armory = MenuScene.Build<UIArmory>("Armory", false);
		UIItemsScroll items = armory.scroll;
		items.scroll = items.scrollSnap.scroll;
		items.scrollPool.container = items.scroll.content;
		UIScrollItem itemPrefab = MenuScene.Prefab<UIScrollItem>("ScrollItem");
		GiveBodySprites(itemPrefab);
		// An entry's previews show the entry's own item, not the selection.
		foreach (UIPreview preview in itemPrefab.GetComponentsInChildren<UIPreview>(true))
		{
			preview.listenToScroll = false;
		}
		items.scrollPool.scrollItemPrefab = itemPrefab.transform;
		UIPreview bodyPreview = MenuScene.Build<UIPreview>("BodyPreview", false);
		bodyPreview.transform.SetParent(armory.categoryPanel.fullPreview, false);
		bodyPreview.gameObject.SetActive(true);
		GiveBodySprites(armory);
		UIItemEdit itemEdit = MenuScene.Build<UIItemEdit>("ItemEdit");
		itemEdit.transform.SetParent(armory.categoryPanel.categoryInfoRoot, false);
		MenuScene.OnClick(itemEdit.buttonEquip, itemEdit.OnEquipButtonClick);
		MenuScene.OnClick(itemEdit.skinButtonPrefab.gameObject.AddComponent<Button>(), itemEdit.skinButtonPrefab.OnButtonClick);
		return armory;
	}

	/// <summary>
	/// A category button of the armory's list, pressed.
	/// </summary>
	internal static void PressCategory(PlayerItemData.Type type)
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

		// The list only selects; equipping is the restrictions pop-up's button, which changes the
		// profile, and the marks follow.
		UIRestrictionsPopUp popUp = MenuScene.Build<UIRestrictionsPopUp>("RestrictionsPopUp", false);
		popUp.restrictions.Add(MenuScene.Load<RestrictionData>("Data/Restrictions/WeaponShotgun"));
		popUp.PushForm();
		MenuScene.OnClick(popUp.buttonEquip, popUp.OnEquipButtonClick);
		MenuScene.Press(popUp.buttonEquip);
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

		// The item panel follows the selected bandana: a swatch per skin, no equip button for the
		// worn skin, and one once another swatch is tapped; its button equips item and skin.
		UIItemEdit itemEdit = armory.GetComponentInChildren<UIItemEdit>(true);
		Transform swatches = itemEdit.skinButtonsContainer;
		Assert.Equal(bandana.skins.Count, swatches.childCount);
		Assert.False(itemEdit.buttonEquip.gameObject.activeSelf);
		Assert.Equal(Color.yellow, swatches.GetChild(0).GetComponent<UISkinButton>().outline.effectColor);
		UISkinButton swatch = swatches.GetChild(1).GetComponent<UISkinButton>();
		MenuScene.Press(swatch.GetComponent<Button>());
		Assert.Equal(Color.yellow, swatch.outline.effectColor);
		MenuScene.Press(itemEdit.buttonEquip);
		Assert.False(itemEdit.buttonEquip.gameObject.activeSelf);
		stats.Load();
		Assert.Same(bandana, stats.equippedBandana.item);
		Assert.Equal(bandana.skins[1].ident, stats.equippedBandana.skin.ident);
	}

	[Fact]
	public void UnmetRestrictionsLeadToTheArmoryWhereTheSelectedItemIsCheckedAgainstThem()
	{
		MenuScene.Services();
		PlayerItemData shotgun = InventoryData.instance.GetItemByIdent("WeaponShotgun");
		UIArmory armory = Armory();
		MenuManager manager = MenuScene.MenuCanvas((MenuManager.Type.Armory, armory));

		// The restricted shotgun is locked: no quick equip, the armory instead, with the restrictions.
		UIRestrictionsPopUp popUp = MenuScene.Build<UIRestrictionsPopUp>("RestrictionsPopUp", false);
		popUp.restrictions.Add(MenuScene.Load<RestrictionData>("Data/Restrictions/WeaponShotgun"));
		popUp.PushForm();
		Assert.False(popUp.buttonEquip.gameObject.activeSelf);
		MenuScene.OnClick(popUp.buttonArmory, popUp.OnArmoryButtonClick);
		MenuScene.Press(popUp.buttonArmory);
		MenuScene.Frames(0.2f);
		Assert.False(popUp.gameObject.activeSelf);
		Assert.Equal(MenuManager.Type.Armory, manager.GetCurrentMenu());
		Assert.True(armory.restrictionsPanel.gameObject.activeSelf);
		Transform rows = armory.restrictionsPanel.restrictionsContainer;
		Assert.Equal(1, rows.childCount);
		UIRestrictionRow row = rows.GetChild(0).GetComponent<UIRestrictionRow>();
		Assert.True(row.crossIcon.gameObject.activeSelf);

		// Selecting the shotgun meets the restriction, blinking as it is not the equipped weapon.
		PressCategory(PlayerItemData.Type.Weapon);
		UIScrollItem shotgunEntry = System.Array.Find(Entries(armory), e => e.item == shotgun);
		MenuScene.OnClick(shotgunEntry.gameObject.AddComponent<Button>(), shotgunEntry.OnClick);
		MenuScene.Press(shotgunEntry.GetComponent<Button>());
		MenuScene.Frames(0.5f);
		Assert.True(row.tickIcon.gameObject.activeSelf);
		Assert.False(row.crossIcon.gameObject.activeSelf);
		Assert.True(row.metBlinkAnimation.enabled);
	}

	[Fact]
	public void AListWithoutASnapOpensSelectsTheEquippedItemAndCloses()
	{
		MenuScene.Services();
		UIArmory armory = Armory();
		armory.scroll.scrollSnap = null;
		MenuManager manager = MenuScene.MenuCanvas((MenuManager.Type.Armory, armory));
		RectTransform content = armory.scroll.scroll.content;
		Debug.Messages.Clear();
		manager.Push(MenuManager.Type.Armory);
		Assert.Equal("", GameScene.Errors());

		// The list centres and selects the equipped pistol.
		PressCategory(PlayerItemData.Type.Weapon);
		UIScrollItem pistolEntry = System.Array.Find(content.GetComponentsInChildren<UIScrollItem>(), e => e.item == InventoryData.instance.defaultWeapon);
		Assert.True(pistolEntry.imageSelected.gameObject.activeSelf);
		Debug.Messages.Clear();
		manager.Pop();
		Assert.Equal("", GameScene.Errors());
	}
}
