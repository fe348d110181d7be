/*
 * Presses the handlers of three menu prompts in turn against one shared menu canvas and player
 * profile. After each press it checks the panel that becomes visible, the URL that is opened or
 * the quit request, and the saved review flag.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Review and exit prompts (job 31): UIReviewGamePanel, UIExitGame and UIPrompt.
/// </summary>
public class PromptTests
{
	[Fact]
	public void EachPromptAnswersItsButton()
	{
		PlayerStats stats = MenuScene.Services();
		MenuManager manager = MenuScene.MenuCanvas();

		UIReviewGamePanel review = MenuScene.Build<UIReviewGamePanel>("Review", false);
		review.PushForm();
		review.OnReviewButtonClicked();
		Assert.StartsWith("market://details?id=", Application.lastOpenedURL);
		Assert.False(review.gameObject.activeSelf);
		// Reloading the profile before the check shows that the reviewed flag was written to
		// storage and not only set in memory.
		stats.Load();
		Assert.True(stats.gameReviewed);

		manager.ShowPrompt("Header", "Description");
		Assert.Equal("Description", manager.prompt.textDescription.text);
		manager.prompt.PopForm();
		Assert.False(manager.prompt.gameObject.activeSelf);

		UIExitGame exit = MenuScene.Build<UIExitGame>("Exit", false);
		exit.PushForm();
		// Checking for false first proves that the exit button raised the quit request, not the
		// setup.
		Assert.False(Application.quitRequested);
		exit.OnExitGameButtonClicked();
		Assert.True(Application.quitRequested);
	}
}
