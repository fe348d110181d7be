using UnityEngine;
using Xunit;

/// <summary>
/// Animation test scene (job 32): MamboTestController dressing a MamboTest bench, which plays the
/// chosen move on every body part.
/// </summary>
public class AnimationBenchTests
{
	[Fact]
	public void EachAnimationTestPlaysOnTheBody()
	{
		EngineLoop.Reset();
		MamboTest bench = MenuScene.Build<MamboTest>("Mambo", false);
		bench.gameObject.AddComponent<MamboAnimationHelper>();
		SpriteAnimationManager[] parts = { bench.head, bench.glasses, bench.trunkBody, bench.trunk, bench.armor, bench.bandana, bench.ribbon, bench.legs, bench.boots, bench.weapon };
		foreach (SpriteAnimationManager part in parts)
		{
			if (part.GetComponent<SpriteRenderer>() == null) part.gameObject.AddComponent<SpriteRenderer>();
		}
		MamboTestController controller = MenuScene.Build<MamboTestController>("Controller", false);
		controller.mambos = new[] { bench };
		controller.trunkNude = InventoryData.instance.trunks[0];
		bench.gameObject.SetActive(true);
		controller.gameObject.SetActive(true);
		MenuScene.Frames(0.1f);

		// Dressed in the first item of each slot, running, at the bench's slow time scale.
		Assert.Equal(controller.timeScale, Time.timeScale);
		Assert.Equal(InventoryData.instance.weapons[0].spriteName, bench.weapon.spriteName);
		Assert.Equal(InventoryData.instance.legs[0].spriteName, bench.legs.spriteName);
		Assert.Equal("run", bench.trunk.GetCurrentAnimationName());
		Assert.Equal("run", bench.ribbon.GetCurrentAnimationName());
		Assert.Equal("run", bench.boots.GetCurrentAnimationName());

		// Another move replays in a loop on the whole body.
		bench.animToTest = MamboTest.AnimationTest.Roll;
		MenuScene.Frames(0.1f);
		Assert.Equal("roll", bench.head.GetCurrentAnimationName());
		Assert.Equal("roll", bench.legs.GetCurrentAnimationName());
		MenuScene.Frames(1.5f);
		Assert.True(bench.legs.IsPlaying());

		// Trunk moves play on the trunk parts only.
		bench.animToTest = MamboTest.AnimationTest.ReloadBegin;
		MenuScene.Frames(0.1f);
		Assert.Equal("reload_begin", bench.weapon.GetCurrentAnimationName());
		Assert.Equal("roll", bench.legs.GetCurrentAnimationName());

		// A gear change redresses the bench at once.
		controller.weapon = InventoryData.instance.weapons[1];
		Assert.Equal(InventoryData.instance.weapons[1].spriteName, bench.weapon.spriteName);
	}
}
