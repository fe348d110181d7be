using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Menu navigation's scrolls (job 33): ScrollRectSnap snapping a drag to the nearest entry, or
/// stepping one entry on a flick; ScrollRectInfinite scrolling without end.
/// </summary>
public class ScrollSnapTests
{
	/// <summary>
	/// A 400 px viewport over five 200 px entries side by side.
	/// </summary>
	static ScrollRect Strip(ScrollRect scroll)
	{
		scroll.vertical = false;
		((RectTransform)scroll.transform).sizeDelta = new Vector2(400, 200);
		scroll.content.pivot = new Vector2(0, 0.5f);
		scroll.content.sizeDelta = new Vector2(1000, 200);
		for (int i = 0; i < 5; i++)
		{
			GameObject entry = new GameObject("Entry" + i);
			entry.AddComponent<RectTransform>();
			entry.transform.SetParent(scroll.content, false);
			entry.transform.localPosition = new Vector3(100 + 200 * i, 0, 0);
			((RectTransform)entry.transform).sizeDelta = new Vector2(200, 200);
		}
		return scroll;
	}

	[Fact]
	public void ADragSnapsToTheNearestEntryAndAFlickStepsOne()
	{
		EngineLoop.Reset();
		ScrollRectSnap snap = MenuScene.Build<ScrollRectSnap>("Scroll", false);
		ScrollRect scroll = Strip(snap.scroll);
		scroll.inertia = false;
		int relaxedIndex = -1;
		snap.onScrollRectSnapRelaxed.AddListener((index, child) => relaxedIndex = index);
		snap.gameObject.SetActive(true);
		PointerEventData pointer = new PointerEventData();

		// Let go a little past the middle entry: it eases back onto it.
		snap.OnBeginDrag(pointer);
		scroll.horizontalNormalizedPosition = 0.55f;
		pointer.delta = new Vector2(1, 0);
		snap.OnEndDrag(pointer);
		MenuScene.Frames(0.5f);
		Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 3);
		Assert.Equal(2, relaxedIndex);

		// A quick leftward flick that did not reach the next entry still moves to it.
		snap.OnBeginDrag(pointer);
		scroll.horizontalNormalizedPosition = 0.52f;
		pointer.delta = new Vector2(-20, 0);
		snap.OnEndDrag(pointer);
		MenuScene.Frames(0.5f);
		Assert.Equal(3, relaxedIndex);
		Assert.Equal(500f / 600f, scroll.horizontalNormalizedPosition, 3);
	}

	[Fact]
	public void AnEndlessScrollMovesTheEntryLeavingOneEndToTheOther()
	{
		EngineLoop.Reset();
		ScrollRectInfinite endless = MenuScene.Build<ScrollRectInfinite>("Endless", false);
		ScrollRect scroll = Strip(endless.scroll);
		scroll.horizontalNormalizedPosition = 0.95f;
		endless.gameObject.SetActive(true);

		// 100 px a second over the 600 px that scroll: past the end within half a second, the first
		// entry goes last and the position steps back by its width.
		MenuScene.Frames(0.5f);
		Assert.Equal("Entry0", scroll.content.GetChild(4).name);
		Assert.Equal(0.95f + 0.5f / 6f - 200f / 600f, scroll.horizontalNormalizedPosition, 2);

		// A column, whose normalized y 1 is its top: past the top the last entry goes first.
		endless = MenuScene.Build<ScrollRectInfinite>("Column", false);
		scroll = Strip(endless.scroll);
		scroll.vertical = true;
		((RectTransform)scroll.transform).sizeDelta = new Vector2(200, 400);
		scroll.content.sizeDelta = new Vector2(200, 1000);
		scroll.verticalNormalizedPosition = 0.95f;
		endless.gameObject.SetActive(true);
		MenuScene.Frames(0.5f);
		Assert.Equal("Entry4", scroll.content.GetChild(0).name);
		Assert.Equal(0.95f + 0.5f / 6f - 200f / 600f, scroll.verticalNormalizedPosition, 2);
	}
}
