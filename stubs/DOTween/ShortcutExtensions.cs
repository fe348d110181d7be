// Stands in for DOTween's shortcut extensions (DG.Tweening): the DO… methods the game calls on
// Transform, SpriteRenderer, UI Graphic (Image, Text), CanvasGroup and Material, and DOKill.
// Working replacement: each makes a tween that reads the target's value when it starts and moves it
// to the end value (see Tween.cs).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		private static float Lerp(float from, float to, float t)
		{
			return from + (to - from) * t;
		}

		private static Vector3 Lerp(Vector3 from, Vector3 to, float t)
		{
			return from + (to - from) * t;
		}

		private static Color Lerp(Color from, Color to, float t)
		{
			return new Color(Lerp(from.r, to.r, t), Lerp(from.g, to.g, t), Lerp(from.b, to.b, t), Lerp(from.a, to.a, t));
		}

		private static Tweener ColorTween(object target, Func<Color> get, Action<Color> set, Color endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Color start = get();
				return t => set(Lerp(start, endValue, t));
			});
		}

		private static Tweener AlphaTween(object target, Func<Color> get, Action<Color> set, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = get().a;
				return t =>
				{
					Color color = get();
					color.a = Lerp(start, endValue, t);
					set(color);
				};
			});
		}

		private static Tweener VectorTween(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = get();
				return t => set(Lerp(start, endValue, t));
			});
		}

		/// <summary>Tweens one axis (0 = x, 1 = y) of a vector, leaving the others as they are each frame.</summary>
		private static Tweener AxisTween(object target, Func<Vector3> get, Action<Vector3> set, int axis, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 startValue = get();
				float start = axis == 0 ? startValue.x : startValue.y;
				return t =>
				{
					Vector3 value = get();
					if (axis == 0)
					{
						value.x = Lerp(start, endValue, t);
					}
					else
					{
						value.y = Lerp(start, endValue, t);
					}
					set(value);
				};
			});
		}

		/// <summary>Turns the shortest way from the start angles to the end angles, axis by axis.</summary>
		private static Tweener RotationTween(Transform target, Func<Vector3> getEuler, Action<Quaternion> set, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = getEuler();
				Vector3 change = new Vector3(Mathf.DeltaAngle(start.x, endValue.x), Mathf.DeltaAngle(start.y, endValue.y), Mathf.DeltaAngle(start.z, endValue.z));
				return t => set(Quaternion.Euler(start + change * t));
			});
		}

		/// <summary>
		/// Moves straight to the end point while the height rises by jumpPower and falls back, numJumps
		/// times; given as a sequence, like the library's.
		/// </summary>
		private static Sequence JumpTween(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping)
		{
			int jumps = Math.Max(1, numJumps);
			Tweener jump = new Tweener(target, duration, () =>
			{
				Vector3 start = get();
				return t =>
				{
					float phase = t * jumps - Mathf.Floor(t * jumps);
					if (t >= 1f)
					{
						phase = 0f;
					}
					Vector3 value = Lerp(start, endValue, t);
					value.y += jumpPower * 4f * phase * (1f - phase);
					if (snapping)
					{
						value = new Vector3(Mathf.Round(value.x), Mathf.Round(value.y), Mathf.Round(value.z));
					}
					set(value);
				};
			}).SetEase(Ease.Linear);
			return DOTween.Sequence().Append(jump);
		}

		// Transform

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			// DOTween's DOMove, DOMoveX, DOMoveY and DOLocalMoveX also take a snapping argument
			// that rounds the values; these have no such argument.
			return VectorTween(target, () => target.position, v => target.position = v, endValue, duration);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration)
		{
			return AxisTween(target, () => target.position, v => target.position = v, 0, endValue, duration);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return AxisTween(target, () => target.position, v => target.position = v, 1, endValue, duration);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return AxisTween(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return VectorTween(target, () => target.localScale, v => target.localScale = v, endValue, duration);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
		{
			// DOTween's DORotate and DOLocalRotate take a RotateMode; these have none and always
			// turn the shortest way on each axis.
			return RotationTween(target, () => target.eulerAngles, q => target.rotation = q, endValue, duration);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			return RotationTween(target, () => target.localEulerAngles, q => target.localRotation = q, endValue, duration);
		}

		public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			return JumpTween(target, () => target.position, v => target.position = v, endValue, jumpPower, numJumps, duration, snapping);
		}

		public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			return JumpTween(target, () => target.localPosition, v => target.localPosition = v, endValue, jumpPower, numJumps, duration, snapping);
		}

		// SpriteRenderer

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return AlphaTween(target, () => target.color, c => target.color = c, endValue, duration);
		}

		// UI Graphic (Image, Text)

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return AlphaTween(target, () => target.color, c => target.color = c, endValue, duration);
		}

		// CanvasGroup

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.alpha;
				return t => target.alpha = Lerp(start, endValue, t);
			});
		}

		// Material

		public static Tweener DOColor(this Material target, Color endValue, float duration)
		{
			return ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
		}

		/// <summary>Kills the running tweens made on this target; with complete they first jump to their end.</summary>
		public static void DOKill(this Component target, bool complete = false)
		{
			// Returns nothing here, while DOTween's DOKill returns the number of tweens it killed.
			DOTween.KillByTarget(target, complete);
		}
	}
}
