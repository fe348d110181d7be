/*
 * Checks that pending experience levels the player up and pays the new level's rewards once. The
 * menu canvas shows the reward panels in turn, the test presses or claims each one, and the saved
 * profile must keep the result. A second test checks that the level panel, reopened with nothing
 * pending, offers only its close button.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Levels, experience and rewards (job 25): the pending rewards' UILevelExperienceRewardPanel,
/// UICurrencyRewardPanel and UIUnlockItemPanel, and UILevelExperienceHeader.
/// </summary>
public class LevelRewardTests
{
	[Fact]
	public void ExperienceLevelsThePlayerUpAndItsRewardsArePaidOnce()
	{
		PlayerStats stats = MenuScene.Services();
		RangeData nextRange = InventoryData.instance.GetRangeByLevel(2);
		int reward = nextRange.currencyRewards[0].quantity;
		// Level 2's experience plus 30 should land on level 2 with 30 experience left over, as
		// asserted below.
		stats.pendingRewards.Add(PlayerStats.PendingReward.CreateExperienceReward(nextRange.experience + 30));
		UILevelExperienceHeader levelHeader = MenuScene.Build<UILevelExperienceHeader>("LevelHeader");

		// The menu shows the pending rewards a second after it opens: experience fills the bar
		// first, with a level-up banner on the way.
		MenuScene.MenuCanvas();
		UIPendingRewards pending = UIPendingRewards.instance;
		UILevelExperienceRewardPanel levelPanel = pending.levelExperienceRewardPanel;
		Assert.True(levelPanel.gameObject.activeSelf);
		MenuScene.Frames(9f);
		Assert.Equal(2, stats.level);
		Assert.Equal(30, stats.currencyExperience);
		// Double spaces are collapsed before the header text is compared.
		Assert.Equal("Level 2", levelHeader.text.text.Replace("  ", " "));
		Assert.True(levelPanel.buttonContinue.gameObject.activeSelf);

		// Press only invokes the button's listeners, so the continue handler is attached first.
		MenuScene.OnClick(levelPanel.buttonContinue, levelPanel.OnButtonContinueClick);
		MenuScene.Press(levelPanel.buttonContinue);
		UICurrencyRewardPanel currencyPanel = pending.currencyRewardPanel;
		Assert.True(currencyPanel.gameObject.activeSelf);
		Assert.EndsWith(" " + reward, currencyPanel.rewardQuantityText.text);
		currencyPanel.OnClickButtonClaim();
		MenuScene.Frames(0.6f);
		Assert.Equal(reward, stats.currencyMoney);

		// The new level also unlocks a crate and new items, each shown once.
		for (int i = 0; i < 5 && pending.unlockItemPanel.gameObject.activeSelf; i++)
		{
			// Claims are capped at five, so a panel that never hides cannot hang the test.
			pending.unlockItemPanel.OnClickButtonClaim();
			MenuScene.Frames(0.6f);
		}
		MenuScene.Frames(1f);
		Assert.False(pending.gameObject.activeSelf);
		Assert.Empty(stats.pendingRewards);

		// Reopened with nothing pending, the panel hides again and pays nothing twice.
		pending.gameObject.SetActive(true);
		MenuScene.Frames(1f);
		Assert.False(pending.gameObject.activeSelf);
		Assert.Equal(reward, stats.currencyMoney);
		// Reloading from the save shows that the level, money and experience were stored.
		stats.Load();
		Assert.Equal(2, stats.level);
		Assert.Equal(reward, stats.currencyMoney);
		Assert.Equal(30, stats.currencyExperience);
	}

	[Fact]
	public void ThePanelOpenedAgainWithNothingPendingCanBeClosed()
	{
		PlayerStats stats = MenuScene.Services();
		stats.pendingRewards.Add(PlayerStats.PendingReward.CreateExperienceReward(10));
		UILevelExperienceRewardPanel panel = MenuScene.Build<UILevelExperienceRewardPanel>("LevelPanel");
		MenuScene.Frames(3f);
		Assert.True(panel.buttonContinue.gameObject.activeSelf);
		panel.OnButtonContinueClick();

		// Reactivated after its reward was consumed, the panel shows close instead of continue.
		panel.gameObject.SetActive(true);
		Assert.True(panel.buttonClose.gameObject.activeSelf);
		Assert.False(panel.buttonContinue.gameObject.activeSelf);
	}
}
