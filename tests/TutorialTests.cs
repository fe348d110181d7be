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
		GameScene.Leave();
	}

	static T Step<T>(Transform hud, string name) where T : TutorialStep
	{
		GameObject step = new GameObject(name);
		step.SetActive(false);
		step.transform.SetParent(hud, false);
		return step.AddComponent<T>();
	}

	/// <summary>
	/// The tutorial prefab: running only, then a buoy to pick up, then a jump over a fence, then the
	/// end.
	/// </summary>
	static TutorialHUD TutorialPrefab()
	{
		GameObject prefab = EngineLoop.CreatePrefab("Tutorial", typeof(RectTransform), typeof(TutorialHUD));
		TutorialStepEnableOnFootVehicleParams onlyRun = Step<TutorialStepEnableOnFootVehicleParams>(prefab.transform, "OnlyRun");
		onlyRun.canJump = false;
		onlyRun.canRoll = false;
		onlyRun.nextStepDelay = 1f;

		TutorialStepTouchScreen buoy = Step<TutorialStepTouchScreen>(prefab.transform, "Buoy");
		buoy.touching = GameScene.Child<RectTransform>(buoy.transform, "Touching");
		buoy.notTouching = GameScene.Child<RectTransform>(buoy.transform, "NotTouching");
		buoy.buoyPrefab = GameScene.ItemPrefab<ItemBuoy>("Buoy").transform;
		buoy.offsetX = 6f;

		TutorialStepJump jump = Step<TutorialStepJump>(prefab.transform, "Jump");
		jump.textRoot = GameScene.Child<RectTransform>(jump.transform, "Text");
		jump.textRoot.gameObject.SetActive(false);
		GameObject fence = EngineLoop.CreatePrefab("Fence", typeof(BoxCollider2D), typeof(TutorialPlayerTrigger));
		jump.electricFencePrefab = fence.transform;
		jump.waitTextPrefab = EngineLoop.CreatePrefab("WaitText", typeof(RectTransform)).transform;

		TutorialStepFinish finish = Step<TutorialStepFinish>(prefab.transform, "Finish");

		onlyRun.nextStep = buoy;
		buoy.nextStep = jump;
		jump.nextStep = finish;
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
		Transform tutorial = GameScene.hud.GetComponentInChildren<TutorialHUD>().transform;
		Assert.True(SaveGameManager.isTutorialActive);
		Assert.False(GameScene.onFoot.canJump);

		// Running only, for a second.
		GameScene.Run(run, animator, 35);
		Assert.False(tutorial.Find("OnlyRun").gameObject.activeSelf);
		Assert.True(tutorial.Find("Buoy").gameObject.activeSelf);

		// A buoy to pick up; the prompt follows the finger.
		ItemBuoy buoy = Object.FindObjectOfType<ItemBuoy>();
		GameScene.touch.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null));
		GameScene.Run(run, animator, 1);
		Assert.True(tutorial.Find("Buoy/Touching").gameObject.activeSelf);
		GameScene.touch.OnPointerUp(new UnityEngine.EventSystems.PointerEventData(null));
		GameScene.PlayerTouches(buoy);
		Assert.True(tutorial.Find("Jump").gameObject.activeSelf);

		// The fence: reaching it slows time until the player jumps.
		GameScene.Run(run, animator, 1);
		TutorialPlayerTrigger fence = Object.FindObjectOfType<TutorialPlayerTrigger>();
		GameScene.Touch(fence, "OnTriggerEnter2D", GameScene.player.GetComponent<Collider2D>());
		Assert.True(GameScene.onFoot.canJump);
		Assert.True(tutorial.Find("Jump/Text").gameObject.activeSelf);
		Assert.True(game.IsBulletTimeEnabled());
		EngineLoop.Run(3.1f);
		Assert.Equal(0f, Time.timeScale);
		GameScene.Swipe(new Vector2(0f, 200f));
		GameScene.Run(run, animator, 1);
		Assert.False(game.IsBulletTimeEnabled());
		Assert.Equal(1f, Time.timeScale);
		EngineLoop.Run(0.6f);
		Assert.True(tutorial.Find("Finish").gameObject.activeSelf);
		Assert.Equal(GameManager.State.Tutorial, game.GetCurrentState());

		// Three seconds later the tutorial ends and the game starts.
		EngineLoop.Run(3.1f);
		Assert.Equal(GameManager.State.Play, game.GetCurrentState());
		Assert.Null(GameScene.hud.GetComponentInChildren<TutorialHUD>());
		Assert.Equal("", GameScene.Errors());
	}
}
