/*
 * Tests that build HUD widgets under the game scene's HUD, step the engine loop and check that
 * each widget tracks the player: health and ammo icons, reload text, grenade button, pause button
 * and the special action button. Widgets are made inactive, given their references, then
 * activated, so they start up fully wired. After each test, Dispose leaves the scene. Fired counts
 * the icons a container has fired, and the assertions compare it with the player's health and
 * magazine.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The in-game HUD (job 15): health, ammo, reload, grenade, pause and special-action buttons
/// follow the game.
/// </summary>
public class HUDTests : System.IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test and disposes it afterwards, so the scene is left
	/// even when an assertion fails.
	/// </summary>
	public void Dispose()
	{
		GameScene.Leave();
	}

	static ItemHUD ItemPrefab()
	{
		// Background and Foreground are child images made under the prefab, for the container to
		// copy per icon.
		GameObject prefab = EngineLoop.CreatePrefab("ItemHUD", typeof(RectTransform), typeof(ItemHUD));
		ItemHUD item = prefab.GetComponent<ItemHUD>();
		item.background = GameScene.Child<Image>(prefab.transform, "Background");
		item.foreground = GameScene.Child<Image>(prefab.transform, "Foreground");
		return item;
	}

	/// <summary>
	/// The container stays inactive so its Awake does not run before itemPrefab and padding are
	/// set; callers set any further references, then activate it.
	/// </summary>
	static T Container<T>(string name) where T : ItemContainerHUD
	{
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		go.SetActive(false);
		go.transform.SetParent(GameScene.hud.transform, false);
		((RectTransform)go.transform).sizeDelta = new Vector2(400f, 40f);
		T container = go.AddComponent<T>();
		container.itemPrefab = ItemPrefab();
		container.padding = 4f;
		return container;
	}

	/// <summary>
	/// Passing true to GetComponentsInChildren includes inactive children, so hidden icons are
	/// counted too.
	/// </summary>
	static int Fired(ItemContainerHUD container)
	{
		int fired = 0;
		foreach (ItemHUD item in container.GetComponentsInChildren<ItemHUD>(true))
		{
			fired += item.IsFired() ? 1 : 0;
		}
		return fired;
	}

	[Fact]
	public void HealthAmmoReloadAndGrenadesFollowThePlayer()
	{
		GameScene.Open();
		GameScene.Play();
		// With automatic X movement off, the player stays at the position set below.
		GameScene.onFoot.isAutoMovementXEnabled = false;
		GameScene.player.transform.position = new Vector3(6f, 3f, 0f);
		HealthContainerHUD health = Container<HealthContainerHUD>("Health");
		health.healthIcon = GameScene.Child<Image>(health.transform, "Icon");
		health.gameObject.SetActive(true);
		AmmoContainerHUD ammo = Container<AmmoContainerHUD>("Ammo");
		ammo.gameObject.SetActive(true);
		GameObject reloadObject = new GameObject("Reload");
		reloadObject.AddComponent<RectTransform>();
		reloadObject.SetActive(false);
		ReloadTextHUD reload = reloadObject.AddComponent<ReloadTextHUD>();
		reload.text = GameScene.Child<Text>(reloadObject.transform, "Text");
		reloadObject.SetActive(true);
		GameObject grenadeObject = new GameObject("Grenade");
		grenadeObject.AddComponent<RectTransform>();
		grenadeObject.SetActive(false);
		GrenadeButtonHUD grenade = grenadeObject.AddComponent<GrenadeButtonHUD>();
		grenade.button = GameScene.Child<Button>(grenadeObject.transform, "Button");
		grenade.icon = GameScene.Child<Image>(grenadeObject.transform, "Icon");
		grenadeObject.SetActive(true);
		// One 30 fps frame lets the activated widgets build their icons from the player's data.
		EngineLoop.Step(1f / 30f);

		HealthBar bar = GameScene.onFoot.healthBar;
		Magazine magazine = GameScene.player.body.magazine;
		// One icon per point of maximum health and one per bullet of magazine capacity.
		Assert.Equal(bar.maxHealth, health.GetComponentsInChildren<ItemHUD>(true).Length);
		Assert.Equal(magazine.maxBullets, ammo.GetComponentsInChildren<ItemHUD>(true).Length);
		Assert.Equal(GameScene.player.body.grenadeData.hud, grenade.icon.sprite);
		Assert.Equal(0, Fired(health));

		// A hit and two shots fire their icons.
		EngineLoop.Run(1f);
		Gun gun = Object.Instantiate(GunManager.instance.gunDummy).GetComponent<Gun>();
		// The hit has to land for exactly one health icon to be fired below.
		gun.canBeDodged = false;
		GameScene.player.GunHit(gun);
		// Two spent bullets should fire two ammo icons; a full magazine with rounds left keeps the
		// reload text at alpha 0.
		magazine.numBullets -= 2;
		EngineLoop.Step(1f / 30f);
		Assert.Equal(1, Fired(health));
		Assert.Equal(2, Fired(ammo));
		Assert.Equal(0f, reload.text.color.a);

		// An empty magazine shows the reload text blinking; a reload brings every icon back.
		magazine.numBullets = 0;
		EngineLoop.Step(1f / 30f);
		// The text blinks, so its alpha depends on when the frame falls in the blink; only a range
		// is checked.
		Assert.InRange(reload.text.color.a, 0.6f, 1f);
		Assert.Equal(magazine.maxBullets, Fired(ammo));
		magazine.numBullets = magazine.maxBullets;
		EngineLoop.Step(1f / 30f);
		Assert.Equal(0f, reload.text.color.a);
		Assert.Equal(0, Fired(ammo));

		// The grenade and reload buttons ask the trunk for the action.
		grenade.OnClick();
		EngineLoop.Step(1f / 30f);
		Assert.True(GameScene.onFoot.trunkAnimator.animator.GetBool("throwGrenade"));
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void ThePauseButtonTurnsOffWhenThePlayerFalls()
	{
		GameScene.Open();
		GameScene.Play();
		PauseButton pause = new GameObject("Pause").AddComponent<PauseButton>();
		pause.button = GameScene.Child<Button>(pause.transform, "Button");
		Assert.True(pause.button.interactable);
		// With health at zero and the animator forced into the pre-die state, the button is
		// checked at once, with no frame stepped.
		GameScene.onFoot.healthBar.health = 0;
		GameScene.State<MamboStateOnFootPreDie>(GameScene.onFoot.animator);
		Assert.False(pause.button.interactable);
	}

	[Fact]
	public void TheSpecialActionButtonFiresTheLaserAtTheTargetAndCoolsDown()
	{
		GameScene.Open();
		GameScene.Play();
		GameScene.onFoot.isAutoMovementXEnabled = false;
		SpecialActionButtonHUD button = GameScene.Child<SpecialActionButtonHUD>(GameScene.hud.transform, "SpecialAction");
		button.icon = GameScene.Child<Image>(button.transform, "Icon");
		button.button = GameScene.Child<Button>(button.transform, "Button");
		button.cooldownImage = GameScene.Child<Image>(button.transform, "Cooldown");
		button.glowImage = GameScene.Child<Image>(button.transform, "Glow");
		// Glow starts hidden, so finding it active at the end shows that the end of the cooldown
		// turned it on.
		button.glowImage.gameObject.SetActive(false);
		GameScene.hud.specialActionButton = button;
		// The Ciclops special action on the player, firing a laser that strikes where it is aimed.
		MamboSpecialActionCiclops action = GameScene.player.gameObject.AddComponent<MamboSpecialActionCiclops>();
		action.laserBeamPrefab = GameScene.GunPrefab("Laser", 0.5f, false);
		action.buttonIcon = GameScene.Blank<Sprite>("CiclopsIcon");
		EnemyData data = Resources.Load("Data/Enemies/HelicopterApache") as EnemyData;
		Enemy enemy = Object.Instantiate(GameScene.EnemyPrefab<Enemy>("Apache", data));
		// The enemy sits 3 units right of and 1 unit above the player, as the laser's target.
		enemy.transform.position = GameScene.player.transform.position + new Vector3(3f, 1f, 0f);
		// Two frames let the button pick up the action's icon and show itself.
		EngineLoop.Step(1f / 30f);
		EngineLoop.Step(1f / 30f);
		Assert.Equal(action.buttonIcon, button.icon.sprite);
		Assert.True(button.gameObject.activeSelf);

		button.OnClick();
		EngineLoop.Step(1f / 30f);
		EngineLoop.Step(1f / 30f);
		// The laser takes exactly one point from the enemy's full health.
		Assert.Equal(enemy.healthBar.maxHealth - 1, enemy.healthBar.health);
		Assert.True(button.isCooldown);
		// A fill of about half at 1.5 s, with the cooldown over by 3.1 s in total, brackets the
		// cooldown's length.
		EngineLoop.Run(1.5f);
		Assert.InRange(button.cooldownImage.fillAmount, 0.4f, 0.6f);
		EngineLoop.Run(1.6f);
		Assert.False(button.isCooldown);
		Assert.True(button.glowImage.gameObject.activeSelf);
		Assert.Equal("", GameScene.Errors());
	}
}
