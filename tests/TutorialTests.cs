/*
 * Builds tutorial prefabs whose steps are chained through nextStep and starts them in the game
 * scene. Each test then acts out each step's lesson with runs, touches, trigger calls, swipes and
 * engine time until the Finish step ends the tutorial in the Play state. A step object is created
 * inactive and only the first step is activated, so the chain advances by activating nextStep.
 * Active checks a step in the copy under the HUD, and Dispose leaves the game scene after each
 * test, since xUnit creates a new instance for each test.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The in-stage tutorial (job 17): its steps follow each other as the player acts, to the end of
/// the tutorial and the start of the game.
/// </summary>
public class TutorialTests : System.IDisposable
{
	public void Dispose()
	{
		// Runs after each test, pass or fail, so the next test opens a new game scene.
		GameScene.Leave();
	}

	static T Step<T>(Transform hud, string name) where T : TutorialStep
	{
		// The object is inactive before AddComponent, so Unity runs the step's Awake and OnEnable
		// only when the chain activates it.
		GameObject step = new GameObject(name);
		step.SetActive(false);
		step.transform.SetParent(hud, false);
		return step.AddComponent<T>();
	}

	/// <summary>
	/// Whether the step of that type is active in the tutorial's copy.
	/// </summary>
	static bool Active<T>(Transform tutorial) where T : TutorialStep
	{
		// The true argument includes inactive children, so a step that is not running is found and
		// reported as inactive rather than missing.
		return tutorial.GetComponentInChildren<T>(true).gameObject.activeSelf;
	}

	/// <summary>
	/// The tutorial prefab: running only, then a buoy to pick up, then a jump over a fence, then the
	/// end.
	/// </summary>
	static TutorialHUD TutorialPrefab()
	{
		// Each step sits under the prefab root, and the tutorial copies the prefab into the HUD,
		// which is why the tests look steps up in that copy.
		GameObject prefab = EngineLoop.CreatePrefab("Tutorial", typeof(RectTransform), typeof(TutorialHUD));
		TutorialStepEnableOnFootVehicleParams onlyRun = Step<TutorialStepEnableOnFootVehicleParams>(prefab.transform, "OnlyRun");
		// Jumping and rolling are switched off for this step, so the player can only run until the
		// step hands over after nextStepDelay.
		onlyRun.canJump = false;
		onlyRun.canRoll = false;
		onlyRun.nextStepDelay = 1f;

		TutorialStepTouchScreen buoy = Step<TutorialStepTouchScreen>(prefab.transform, "Buoy");
		buoy.touching = GameScene.Child<RectTransform>(buoy.transform, "Touching");
		buoy.notTouching = GameScene.Child<RectTransform>(buoy.transform, "NotTouching");
		buoy.buoyPrefab = GameScene.ItemPrefab<ItemBuoy>("Buoy").transform;
		// offsetX is set on the buoy step before the chain reaches it.
		buoy.offsetX = 6f;

		TutorialStepJump jump = Step<TutorialStepJump>(prefab.transform, "Jump");
		jump.textRoot = GameScene.Child<RectTransform>(jump.transform, "Text");
		jump.textRoot.gameObject.SetActive(false);
		// The fence carries a 2D collider and a TutorialPlayerTrigger, which the test later fires
		// by hand through OnTriggerEnter2D.
		GameObject fence = EngineLoop.CreatePrefab("Fence", typeof(Collider2D), typeof(TutorialPlayerTrigger));
		jump.electricFencePrefab = fence.transform;
		jump.waitTextPrefab = EngineLoop.CreatePrefab("WaitText", typeof(RectTransform)).transform;

		TutorialStepFinish finish = Step<TutorialStepFinish>(prefab.transform, "Finish");

		onlyRun.nextStep = buoy;
		buoy.nextStep = jump;
		jump.nextStep = finish;
		// Only the first step starts active, and the others wait inactive for their turn in the
		// chain.
		onlyRun.gameObject.SetActive(true);
		return prefab.GetComponent<TutorialHUD>();
	}

	[Fact]
	public void TheTutorialStepsFollowTheirLessonsToTheStartOfTheGame()
	{
		GameScene.Open();
		GameManager game = GameScene.game;
		game.stage.tutorial = TutorialPrefab();
		game.StartTutorial();
		MamboStateOnFootRun run = GameScene.ComeDown();
		Animator animator = GameScene.onFoot.animator;
		Transform tutorial = GameScene.hud.GetComponentInChildren<TutorialHUD>(false).transform;
		Assert.True(SaveGameManager.isTutorialActive);
		// Jumping is off while the run-only step is active.
		Assert.False(GameScene.onFoot.canJump);

		// Running only, for a second.
		GameScene.Run(run, animator, 35);
		Assert.False(Active<TutorialStepEnableOnFootVehicleParams>(tutorial));
		Assert.True(Active<TutorialStepTouchScreen>(tutorial));

		// A buoy to pick up; the prompt follows the finger.
		ItemBuoy buoy = Object.FindObjectsOfType<ItemBuoy>()[0];
		// Pressing down shows the touching prompt, and the touch is released before the buoy is
		// picked up.
		GameScene.touch.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
		GameScene.Run(run, animator, 1);
		Assert.True(tutorial.GetComponentInChildren<TutorialStepTouchScreen>(true).touching.gameObject.activeSelf);
		GameScene.touch.OnPointerUp(new UnityEngine.EventSystems.PointerEventData());
		GameScene.PlayerTouches(buoy);
		Assert.True(Active<TutorialStepJump>(tutorial));
		Assert.True(SaveGameManager.isTutorialActive);

		// The fence: reaching it slows time until the player jumps.
		GameScene.Run(run, animator, 1);
		TutorialPlayerTrigger fence = Object.FindObjectsOfType<TutorialPlayerTrigger>()[0];
		GameScene.Touch(fence, "OnTriggerEnter2D", GameScene.player.GetComponent<Collider2D>());
		// Reaching the fence enables jumping, shows the jump text and turns bullet time on.
		Assert.True(GameScene.onFoot.canJump);
		Assert.True(tutorial.GetComponentInChildren<TutorialStepJump>(true).textRoot.gameObject.activeSelf);
		Assert.True(game.IsBulletTimeEnabled());
		// After 3.1 s the time scale has fallen to zero, so the game waits for the jump.
		EngineLoop.Run(3.1f);
		Assert.Equal(0f, Time.timeScale);
		// An upward swipe is the jump, which ends bullet time and sets the time scale back to 1,
		// and 0.6 s later the Finish step is active.
		GameScene.Swipe(new Vector2(0f, 200f));
		GameScene.Run(run, animator, 1);
		Assert.False(game.IsBulletTimeEnabled());
		Assert.Equal(1f, Time.timeScale);
		EngineLoop.Run(0.6f);
		Assert.True(Active<TutorialStepFinish>(tutorial));
		Assert.Equal(GameManager.State.Tutorial, game.GetCurrentState());

		// Three seconds later the tutorial ends and the game starts.
		EngineLoop.Run(3.1f);
		Assert.Equal(GameManager.State.Play, game.GetCurrentState());
		// The tutorial HUD is gone once the game has started.
		Assert.Null(GameScene.hud.GetComponentInChildren<TutorialHUD>(false));
		// No errors were logged during the whole tutorial.
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void BullseyeGrenadeAndRollStepsEachWaitForTheirTargetOrMove()
	{
		GameScene.Open();
		GameManager game = GameScene.game;
		EnemyData data = Resources.Load("Data/Enemies/SurpriseBoxWood") as EnemyData;
		GameObject prefab = EngineLoop.CreatePrefab("Tutorial", typeof(RectTransform), typeof(TutorialHUD));
		// A bullseye to shoot at the right of the screen.
		TutorialStepBullseye bullseye = Step<TutorialStepBullseye>(prefab.transform, "Bullseye");
		// Both enemy prefabs are built from the same SurpriseBoxWood data, which is loaded from
		// Resources.
		bullseye.bullseyePrefab = GameScene.EnemyPrefab<EnemyTutorialBullseye>("Bullseye", data);
		bullseye.bullseyePrefab.crosshairSR = GameScene.Child<SpriteRenderer>(bullseye.bullseyePrefab.transform, "Crosshair");
		bullseye.bullseyePrefab.crosshairSR.sprite = GameScene.Blank<Sprite>("Crosshair");
		// ScreenRight places the bullseye by the screen's right edge, and the test expects x to be
		// twice GetOrtographicSizeWidth less offset.x, that is 2w − 3.
		bullseye.horizontalOffsetType = TutorialStepBullseye.OffsetHorizontalType.ScreenRight;
		bullseye.offset = new Vector2(3f, 1f);
		// A truck to blow up with the grenade button.
		TutorialStepGrenade grenade = Step<TutorialStepGrenade>(prefab.transform, "Grenade");
		grenade.enemyPrefab = GameScene.EnemyPrefab<EnemyTutorialTruck>("Truck", data);
		GrenadeButtonHUD button = GameScene.Child<GrenadeButtonHUD>(GameScene.hud.transform, "GrenadeButton");
		button.button = GameScene.Child<UnityEngine.UI.Button>(button.transform, "Button");
		button.icon = GameScene.Child<UnityEngine.UI.Image>(button.transform, "Icon");
		button.tutorial = GameScene.Child<Transform>(button.transform, "Hint");
		// The HUD needs this button, with its hint, to run the grenade step.
		GameScene.hud.grenadeButton = button;
		// A shooter whose shot is rolled under.
		TutorialStepRoll roll = Step<TutorialStepRoll>(prefab.transform, "Roll");
		roll.textRoot = GameScene.Child<Transform>(roll.transform, "Text");
		roll.textRoot.gameObject.SetActive(false);
		EnemyTutorialShooter shooter = EngineLoop.CreatePrefab("Shooter", typeof(EnemyTutorialShooter)).GetComponent<EnemyTutorialShooter>();
		shooter.gunSource = GameScene.Child<Transform>(shooter.transform, "GunSource");
		// The shooter's shot is a trigger collider that the test fires at the player through
		// OnTriggerEnter2D.
		shooter.tutorialGunPrefab = EngineLoop.CreatePrefab("TutorialGun", typeof(Collider2D), typeof(TutorialGun)).transform;
		roll.shooterPrefab = shooter.transform;
		roll.waitTextPrefab = EngineLoop.CreatePrefab("WaitText", typeof(RectTransform)).transform;
		TutorialStepFinish finish = Step<TutorialStepFinish>(prefab.transform, "Finish");
		bullseye.nextStep = grenade;
		grenade.nextStep = roll;
		roll.nextStep = finish;
		bullseye.gameObject.SetActive(true);
		game.stage.tutorial = prefab.GetComponent<TutorialHUD>();

		game.StartTutorial();
		MamboStateOnFootRun run = GameScene.ComeDown();
		Animator animator = GameScene.onFoot.animator;
		Transform tutorial = GameScene.hud.GetComponentInChildren<TutorialHUD>(false).transform;
		GameScene.Run(run, animator, 1);
		EnemyTutorialBullseye target = Object.FindObjectsOfType<EnemyTutorialBullseye>()[0];
		Assert.True(SaveGameManager.isTutorialActive);
		Assert.Equal(Camera.main.GetOrtographicSizeWidth() * 2f - 3f, target.transform.position.x, 3);
		Gun gun = Object.Instantiate(GunManager.instance.gunDummy).GetComponent<Gun>();
		// A fire power of 1000 is used so that one hit is enough for each tutorial enemy.
		gun.firePower = 1000;
		target.GunHit(gun);
		Assert.True(Active<TutorialStepGrenade>(tutorial));
		Assert.True(SaveGameManager.isTutorialActive);

		// The grenade button shows its hint and rests three seconds after each press.
		GameScene.Run(run, animator, 1);
		Assert.True(button.tutorial.gameObject.activeSelf);
		button.OnClick();
		// The button is not interactable right after a press and is interactable again after 3.1
		// s.
		Assert.False(button.button.interactable);
		EngineLoop.Run(3.1f);
		Assert.True(button.button.interactable);
		// Grenades are emptied before the truck is hit, so the full count afterwards proves that
		// the step refilled them.
		GameScene.player.body.grenadeSlot.numGrenades = 0;
		Object.FindObjectsOfType<EnemyTutorialTruck>()[0].GunHit(gun);
		// The step over, the grenades spent in it are given back.
		Assert.True(Active<TutorialStepRoll>(tutorial));
		Assert.True(SaveGameManager.isTutorialActive);
		Assert.False(button.gameObject.activeSelf);
		Assert.Equal(GameScene.player.body.grenadeSlot.maxGrenades, GameScene.player.body.grenadeSlot.numGrenades);

		// The shooter fires two seconds in; its shot reaching the player slows time until a roll.
		GameScene.Run(run, animator, 1);
		Assert.False(tutorial.GetComponentInChildren<TutorialStepRoll>(true).textRoot.gameObject.activeSelf);
		// The shooter fires about two seconds in, so 2.1 s of engine time comes before its shot
		// touches the player.
		EngineLoop.Run(2.1f);
		GameScene.Touch(Object.FindObjectsOfType<TutorialGun>()[0], "OnTriggerEnter2D", GameScene.player.GetComponent<Collider2D>());
		Assert.True(tutorial.GetComponentInChildren<TutorialStepRoll>(true).textRoot.gameObject.activeSelf);
		Assert.True(game.IsBulletTimeEnabled());
		// A downward swipe is the roll, which ends bullet time, and 0.8 s later the Finish step is
		// active.
		GameScene.Swipe(new Vector2(0f, -200f));
		GameScene.Run(run, animator, 1);
		Assert.False(game.IsBulletTimeEnabled());
		EngineLoop.Run(0.8f);
		Assert.True(Active<TutorialStepFinish>(tutorial));
		// Running 3.1 s past the Finish step lets the game reach the Play state.
		EngineLoop.Run(3.1f);
		Assert.Equal(GameManager.State.Play, game.GetCurrentState());
		Assert.Equal("", GameScene.Errors());
	}
}
