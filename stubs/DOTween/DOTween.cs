// Stands in for DOTween (DG.Tweening): the DOTween entry class and the settings the game chains on
// tweens (SetEase, SetLoops, OnComplete). Working replacement: every frame of the engine stand-in
// (UnityEngine.EngineLoop.Ticked, after Update) advances the running tweens by Time.deltaTime times
// their timeScale; EngineLoop.Resetting drops them all.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		// The tweens the frame loop advances, in the order they were made (nested ones are left to their sequence).
		private static readonly List<Tween> _running = new List<Tween>();

		static DOTween()
		{
			EngineLoop.Ticked += Update;
			EngineLoop.Resetting += _running.Clear;
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		internal static void Add(Tween tween)
		{
			_running.Add(tween);
		}

		internal static void Remove(Tween tween)
		{
			_running.Remove(tween);
		}

		/// <summary>Kills the running (not nested) tweens that change this target.</summary>
		internal static void KillByTarget(object target, bool complete)
		{
			foreach (Tween tween in _running.ToArray())
			{
				if (tween.Target == target)
				{
					tween.Kill(complete);
				}
			}
			_running.RemoveAll(tween => !tween.IsActiveInternal);
		}

		private static void Update()
		{
			float deltaTime = Time.deltaTime;
			foreach (Tween tween in _running.ToArray())
			{
				if (!tween.IsActiveInternal || !tween.IsPlaying())
				{
					continue;
				}
				// A tween whose target was destroyed is dropped without its callbacks.
				if (tween.IsTargetDestroyed())
				{
					tween.Kill();
					continue;
				}
				try
				{
					tween.Advance(deltaTime * tween.timeScale);
				}
				catch (System.Exception e)
				{
					// As the library's safe mode does, a failing tween is logged and dropped; the others go on.
					Debug.LogException(e);
					tween.Kill();
				}
			}
			_running.RemoveAll(tween => !tween.IsActiveInternal);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T tweener, Ease ease) where T : Tweener
		{
			tweener.ease = ease;
			return tweener;
		}

		/// <summary>Plays the tween this many times, each restarting from the start; -1 loops forever.</summary>
		public static T SetLoops<T>(this T tween, int loops) where T : Tween
		{
			tween.loops = loops == 0 ? 1 : loops;
			return tween;
		}

		public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
		{
			tween.onComplete = action;
			return tween;
		}
	}
}
