using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Menu navigation's scrolls (job 33): ScrollRectSnap snapping a drag to the nearest entry, or
/// stepping one entry on a flick.
/// </summary>
public class ScrollSnapTests
{
	[Fact]
	public void ADragSnapsToTheNearestEntryAndAFlickStepsOne()
	{
		EngineLoop.Reset();
		// A 400 px viewport over five 200 px entries side by side.
		ScrollRectSnap snap = MenuScene.Build<ScrollRectSnap>("Scroll", false);
		ScrollRect scroll = snap.scroll;
		scroll.vertical = false;
		scroll.inertia = false;
		((RectTransform)scroll.transform).sizeDelta = new Vector2(400, 200);
		scroll.content.pivot = new Vector2(0, 0.5f);
		scroll.content.sizeDelta = new Vector2(1000, 200);
		for (int i = 0; i < 5; i++)
		{
			GameObject entry = new GameObject("Entry" + i, typeof(RectTransform));
			entry.transform.SetParent(scroll.content, false);
			entry.transform.localPosition = new Vector3(100 + 200 * i, 0, 0);
		}
		int relaxedIndex = -1;
		snap.onScrollRectSnapRelaxed.AddListener((index, child) => relaxedIndex = index);
		snap.gameObject.SetActive(true);
		PointerEventData pointer = new PointerEventData(null);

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
}
