/*
 * Tests that build the victory and second-chance screens out of plain objects, drive the player's
 * animator states frame by frame with GameScene.Run, and move game time with EngineLoop. Price and
 * MissionHUD assemble the small widgets that BuildVictoryHUD nests into the victory and campaign
 * screens, and each builder registers its screen on GameScene.hud. FallToSecondChance likewise
 * registers its screen before the fall that shows it. Each test opens its own scene, and Dispose
 * leaves it afterwards. Every test ends by checking that GameScene.Errors is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Victory, defeat and second chance (job 16): the run to the goal base, the victory screen and its
/// rewards reaching the profile, and a second chance that resumes play.
/// </summary>
public class VictoryTests : System.IDisposable
{
	/// <summary>
	/// xUnit creates a new instance for each test and disposes it afterwards, so Leave runs once
	/// after every test, whether it passed or failed.
	/// </summary>
	public void Dispose()
	{
		GameScene.Leave();
	}

	/// <summary>
	/// Builds a price widget with its quantity text and icon as its own children; the three
	/// campaign totals and each reward row's prize use it.
	/// </summary>
	static UICurrencyPrice Price(Transform parent, string name)
	{
		UICurrencyPrice price = GameScene.Child<UICurrencyPrice>(parent, name);
		price.quantityText = GameScene.Child<Text>(price.transform, "Quantity");
		price.icon = GameScene.Child<Image>(price.transform, "Icon");
		return price;
	}

	/// <summary>
	/// The mission line is tagged with the mission it shows, and FillBlanks runs only after the
	/// named parts are assigned.
	/// </summary>
	static SecondaryMissionHUD MissionHUD(Transform parent, string name, SecondaryMissionHUD.Type number)
	{
		SecondaryMissionHUD hud = GameScene.Child<SecondaryMissionHUD>(parent, name);
		hud.missionNumber = number;
		hud.inGameBehaviour = false;
		hud.text = GameScene.Child<Text>(hud.transform, "Text");
		hud.tick = GameScene.Child<Image>(hud.transform, "Tick");
		hud.cross = GameScene.Child<Image>(hud.transform, "Cross");
		GameScene.FillBlanks(hud);
		return hud;
	}

	/// <summary>
	/// The victory screens of the HUD canvas, hidden until the stage is won.
	/// </summary>
	static VictoryCampaignHUD BuildVictoryHUD()
	{
		Transform canvas = GameScene.hud.transform;
		GameObject victoryObject = new GameObject("Victory");
		victoryObject.AddComponent<RectTransform>();
		// The object is inactive when VictoryHUD is added, so Unity holds that component's Awake
		// and OnEnable until the screen is shown, by which time every field below is set.
		victoryObject.SetActive(false);
		victoryObject.transform.SetParent(canvas, false);
		VictoryHUD victory = victoryObject.AddComponent<VictoryHUD>();
		victory.victoryBackground = GameScene.Child<RectTransform>(victoryObject.transform, "Background");
		victory.victoryFlash = GameScene.Child<RectTransform>(victoryObject.transform, "Flash");
		victory.victorySpecialEventHUD = GameScene.Child<RectTransform>(victoryObject.transform, "SpecialEvent");

		// The campaign screen sits inside the victory screen and is also built inactive, so the
		// victory screen chooses when it shows.
		GameObject campaignObject = new GameObject("Campaign");
		campaignObject.AddComponent<RectTransform>();
		campaignObject.SetActive(false);
		campaignObject.transform.SetParent(victoryObject.transform, false);
		VictoryCampaignHUD campaign = campaignObject.AddComponent<VictoryCampaignHUD>();
		campaign.regionLabel = GameScene.Child<Text>(campaignObject.transform, "Region");
		campaign.stageLabel = GameScene.Child<Text>(campaignObject.transform, "Stage");
		campaign.nextButton = GameScene.Child<Button>(campaignObject.transform, "Next");
		campaign.videoButton = GameScene.Child<Button>(campaignObject.transform, "Video");
		campaign.totalCurrency1 = Price(campaignObject.transform, "Total1");
		campaign.totalCurrency2 = Price(campaignObject.transform, "Total2");
		campaign.totalCurrency3 = Price(campaignObject.transform, "Total3");
		campaign.missionHUD1 = MissionHUD(campaignObject.transform, "Mission1", SecondaryMissionHUD.Type.Mission1);
		campaign.missionHUD2 = MissionHUD(campaignObject.transform, "Mission2", SecondaryMissionHUD.Type.Mission2);
		campaign.missionHUD3 = MissionHUD(campaignObject.transform, "Mission3", SecondaryMissionHUD.Type.Mission3);
		campaign.rewardsContainer = GameScene.Child<RectTransform>(campaignObject.transform, "Rewards");
		campaign.totalRewardRoot = GameScene.Child<RectTransform>(campaignObject.transform, "Total");
		// The reward row is wired once as a prefab and handed over as a Transform, so every row
		// the campaign screen spawns copies these parts.
		GameObject row = EngineLoop.CreatePrefab("RewardRow", typeof(RectTransform), typeof(RewardRow));
		RewardRow rewardRow = row.GetComponent<RewardRow>();
		rewardRow.title = GameScene.Child<Text>(row.transform, "Title");
		rewardRow.prize = Price(row.transform, "Prize");
		rewardRow.glow1 = GameScene.Child<Image>(row.transform, "Glow1");
		rewardRow.glow2 = GameScene.Child<Image>(row.transform, "Glow2");
		GameScene.FillBlanks(rewardRow);
		campaign.rewardRowPrefab = row.transform;
		// The tests later reach the campaign screen through this transform and the victory screen
		// through hud.victoryHUD.
		victory.victoryCampaignHUD = campaign.transform;
		GameScene.hud.victoryHUD = victory;
		return campaign;
	}

	/// <summary>
	/// The player, playing, falls with no health left and is offered the second chance.
	/// </summary>
	static SecondChanceHUD FallToSecondChance()
	{
		// The second-chance screen is registered on the HUD before the fall, so the second-chance
		// state has a screen to show.
		GameObject secondChanceObject = new GameObject("SecondChance");
		secondChanceObject.AddComponent<RectTransform>();
		secondChanceObject.SetActive(false);
		secondChanceObject.transform.SetParent(GameScene.hud.transform, false);
		SecondChanceHUD secondChance = secondChanceObject.AddComponent<SecondChanceHUD>();
		secondChance.slider = GameScene.Child<Slider>(secondChanceObject.transform, "Slider");
		GameScene.hud.secondChanceHUD = secondChance;

		// Health is set to zero directly rather than through a hit. The pre-die state and then the
		// second-chance state are entered in that order.
		GameScene.onFoot.healthBar.health = 0;
		GameScene.State<MamboStateOnFootPreDie>(GameScene.onFoot.animator);
		GameScene.State<MamboStateOnFootSecondChance>(GameScene.onFoot.animator);
		return secondChance;
	}

	[Fact]
	public void ReachingTheGoalBaseWinsTheStageAndItsRewardsReachTheProfile()
	{
		GameScene.Open();
		GameManager game = GameScene.game;
		VictoryCampaignHUD campaign = BuildVictoryHUD();
		PlayerStats stats = PlayerStats.instance;
		// The starting money is recorded before play, so the final check adds only this stage's
		// payout to it.
		int money = stats.currencyMoney;
		MamboStateOnFootRun run = GameScene.Play();
		Animator animator = GameScene.onFoot.animator;
		int victories = 0;
		EventManager.instance.onGameVictory.AddListener(() => victories++);

		// The stage is cleared and 7 coins were picked up on the way.
		game.money = 7;
		game.mainMission.isComplete = true;
		GameScene.Run(run, animator, 1);
		Assert.True(animator.GetBool("preVictory"));

		// The goal base shows after a second and a half; the player runs on to it.
		MamboStateOnFootPreVictory preVictory = GameScene.State<MamboStateOnFootPreVictory>(animator);
		Assert.False(EntityManager.instance.baseGoal.gameObject.activeSelf);
		// The two checks bracket the second-and-a-half delay: after 40 frames the base is still
		// hidden, and 6 more frames show it.
		GameScene.Run(preVictory, animator, 40);
		Assert.False(EntityManager.instance.baseGoal.gameObject.activeSelf);
		GameScene.Run(preVictory, animator, 6);
		Assert.False(GameScene.player.canBeShot);
		Assert.True(EntityManager.instance.baseGoal.gameObject.activeSelf);
		// The base comes in with the ground from ahead of the player.
		Transform goal = EntityManager.instance.baseGoal;
		// TerrainFollower carries the base with the ground toward the player, who starts 2 units
		// behind it.
		goal.gameObject.AddComponent<TerrainFollower>();
		goal.position = GameScene.player.transform.position + new Vector3(2f, 0f, 0f);
		GameScene.Run(preVictory, animator, 1);
		Assert.False(GameScene.player.onGoalBase);
		Assert.False(animator.GetBool("victory"));
		// The 90-frame cap makes a base that is never reached fail at the assert below instead of
		// looping forever.
		for (int i = 0; i < 90 && !GameScene.player.onGoalBase; i++)
		{
			GameScene.Run(preVictory, animator, 1);
		}
		Assert.True(GameScene.player.onGoalBase);
		// One frame on the base is needed before touch is disabled and the victory trigger is set.
		GameScene.Run(preVictory, animator, 1);
		Assert.False(ScreenTouchManager.instance.isTouchEnabled);
		Assert.True(animator.GetBool("victory"));

		MamboStateOnFootVictory victory = GameScene.State<MamboStateOnFootVictory>(animator);
		Assert.True(game.IsGameFinishedWithVictory());
		Assert.Equal(1, victories);
		Assert.Equal(AudioManager.instance.audioClipMusicVictory, AudioManager.instance.musicSource.clip);
		GameScene.Run(victory, animator, 40);
		Assert.True(GameScene.hud.victoryHUD.gameObject.activeSelf);
		Assert.Equal(0f, GameScene.terrain.terrainSpeed);

		// After the flash the campaign screen totals the rewards and pays them into the profile.
		GameScene.hud.victoryHUD.OnFlashFinished();
		EngineLoop.Run(6f);
		Assert.True(campaign.nextButton.gameObject.activeSelf);
		StageMission mission1 = game.stage.campaign.mission1;
		Assert.True(game.stage.GetCampaignProgress().mission1Completed);
		Assert.False(game.stage.GetCampaignProgress().mission2Completed);
		// Only mission 1 is complete, so only its prize counts, and only when paid in money. For
		// example, a start of 100 with a 50-money prize gives 100 + 7 + 50 = 157; a prize in
		// another currency gives 107.
		Assert.Equal(money + 7 + (mission1.prize.currency == CurrencyData.Type.Money ? mission1.prize.quantity : 0), stats.currencyMoney);
		// Mission experience arrives as a pending reward rather than as currency.
		Assert.Contains(stats.pendingRewards, r => r.quantity == mission1.experience);
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void ASecondChanceTakenBringsThePlayerBackWithFullHealth()
	{
		GameScene.Open();
		GameManager game = GameScene.game;
		GameScene.Play();
		MamboVehicleOnFoot onFoot = GameScene.onFoot;
		Animator animator = onFoot.animator;
		SecondChanceHUD secondChance = FallToSecondChance();
		Assert.True(game.diedOnce);
		Assert.Equal(GameManager.State.SecondChance, game.GetCurrentState());
		Assert.True(secondChance.gameObject.activeSelf);
		// Time.timeScale is 0, yet EngineLoop still moves the countdown. If the slider falls from
		// 1 over the five seconds the next test bears out, 2 seconds leaves 0.6, inside the range.
		EngineLoop.Run(2f);
		Assert.Equal(0f, Time.timeScale);
		Assert.InRange(secondChance.slider.value, 0.5f, 0.7f);

		// Clicking the video button counts as taking the chance: play resumes at normal speed with
		// full health.
		secondChance.OnViewVideoButtonClick();
		Assert.False(secondChance.gameObject.activeSelf);
		Assert.True(animator.GetBool("reborn"));
		MamboStateOnFootReborn reborn = GameScene.State<MamboStateOnFootReborn>(animator);
		Assert.Equal(GameManager.State.Play, game.GetCurrentState());
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(onFoot.healthBar.maxHealth, onFoot.healthBar.health);
		Assert.True(onFoot.healthBar.gameObject.activeSelf);
		Assert.True(GameScene.player.isInvulnerable);
		GameScene.Run(reborn, animator, 70);
		Assert.True(animator.GetBool("animationEnd"));
		// The test drives states itself, so OnStateExit is called by hand; invulnerability ends
		// only there.
		reborn.OnStateExit(animator, new AnimatorStateInfo(), 0);
		Assert.False(GameScene.player.isInvulnerable);

		// The chance comes once: the next fall goes straight on to death.
		animator.ResetTrigger("die");
		GameScene.State<MamboStateOnFootSecondChance>(animator);
		Assert.True(animator.GetBool("die"));
		Assert.Equal(GameManager.State.Play, game.GetCurrentState());
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void ASecondChanceLeftToRunOutLeadsOnToDeath()
	{
		GameScene.Open();
		GameScene.Play();
		SecondChanceHUD secondChance = FallToSecondChance();
		Animator animator = GameScene.onFoot.animator;
		// At 4.8 seconds the screen is still up, and at 5.1 it is gone, which brackets a
		// five-second limit.
		EngineLoop.Run(4.8f);
		Assert.True(secondChance.gameObject.activeSelf);
		Assert.False(animator.GetBool("die"));
		EngineLoop.Run(0.3f);
		Assert.False(secondChance.gameObject.activeSelf);
		Assert.True(animator.GetBool("die"));
		GameScene.State<MamboStateOnFootDie>(animator);
		Assert.True(GameScene.game.IsPlayerDead());
		Assert.Equal("", GameScene.Errors());
	}

	[Fact]
	public void AnEventWonDrawsItsNumberOfDistinctMysteryRewardsIntoTheProfile()
	{
		// This event stage has four mystery rewards, and the event screen is added onto the
		// SpecialEvent placeholder the builder made.
		StageData stage = GameScene.Open("Data/Stages/Event1Hard");
		BuildVictoryHUD();
		VictoryHUD victory = GameScene.hud.victoryHUD;
		VictorySpecialEventHUD eventHUD = victory.victorySpecialEventHUD.gameObject.AddComponent<VictorySpecialEventHUD>();
		eventHUD.pendingRewards = GameScene.Child<UIPendingRewards>(eventHUD.transform, "PendingRewards");
		eventHUD.pendingRewards.gameObject.SetActive(false);
		GameScene.Play();
		// The victory screen is shown and its flash ended directly, without winning; one step lets
		// it choose the event screen over the campaign one.
		victory.gameObject.SetActive(true);
		victory.OnFlashFinished();
		EngineLoop.Step(1f / 30f);

		// The event screen, not the campaign one, draws three of the event's four rewards.
		Assert.True(eventHUD.gameObject.activeSelf);
		Assert.False(victory.victoryCampaignHUD.gameObject.activeSelf);
		List<PlayerStats.PendingReward> rewards = PlayerStats.instance.safeMisteryPendingRewards;
		Assert.Equal(3, rewards.Count);
		List<int> quantities = rewards.ConvertAll(r => r.quantity);
		// Three distinct quantities show the three draws did not repeat a reward.
		Assert.Equal(3, new HashSet<int>(quantities).Count);
		Assert.All(quantities, q => Assert.Contains(stage.specialEvent.specialEvent.misteryRewards, b => b.quantity == q));

		// A reward of neither kind gives nothing: asked for five, the draw gives the four others.
		List<Blueprint> mystery = stage.specialEvent.specialEvent.misteryRewards;
		int prizes = stage.specialEvent.numPrizes;
		mystery.Add(new Blueprint());
		stage.specialEvent.numPrizes = 5;
		// A second event screen on the same active object draws again by the next step, this time
		// with the five-prize setting.
		eventHUD.gameObject.AddComponent<VictorySpecialEventHUD>().pendingRewards = eventHUD.pendingRewards;
		EngineLoop.Step(1f / 30f);
		// The stage data is restored before the assert, so a failure does not leave the loaded
		// stage changed for later use.
		mystery.RemoveAt(mystery.Count - 1);
		stage.specialEvent.numPrizes = prizes;
		Assert.Equal(4, new HashSet<int>(rewards.ConvertAll(r => r.quantity)).Count);
		Assert.Equal("", GameScene.Errors());
	}
}
