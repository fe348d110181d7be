// Stands in for DOTween (DG.Tweening): Tween, Tweener, Sequence, TweenCallback and Ease.
// A small working replacement written from the game's calls: tweens and sequences advance with the
// engine stand-in's frame loop (see DOTween.cs), interpolate their target values, run OnComplete and
// AppendCallback when reached, loop (restarting) and can be paused, played, restarted and killed.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// The ease curves the game uses. A tweener eases with OutQuad unless told otherwise.
	/// </summary>
	public enum Ease
	{
		Linear,
		InQuad,
		OutQuad,
		OutCubic
	}

	/// <summary>
	/// What tweeners and sequences share: one cycle of <c>duration</c> seconds played <c>loops</c>
	/// times (-1 = forever, each loop restarting from the start), advanced by the frame loop while
	/// it is active and playing.
	/// </summary>
	public abstract class Tween
	{
		/// <summary>Multiplies the time this tween advances by each frame.</summary>
		public float timeScale = 1f;

		internal float duration;
		internal int loops = 1;
		internal TweenCallback onComplete;
		internal bool isNested;
		/// <summary>How far into this tween its sequence has driven it.</summary>
		internal float ElapsedForSequence;

		private float _position;
		private int _completedLoops;
		private bool _isComplete;
		private bool _isPlaying = true;
		private bool _isActive = true;
		private bool _startupDone;

		/// <summary>What the tween changes, for DOKill; null for sequences.</summary>
		internal virtual object Target { get { return null; } }

		/// <summary>The time the tween takes with all its loops (one cycle when it loops forever).</summary>
		internal float FullDuration { get { return loops > 0 ? duration * loops : duration; } }

		internal bool IsActiveInternal { get { return _isActive; } }

		/// <summary>Captures the values the tween starts from, the first time it runs.</summary>
		protected virtual void Startup() {}

		/// <summary>Shows the state at this position of the current cycle.</summary>
		protected abstract void Render(float cyclePosition);

		/// <summary>Goes back to the start of a cycle (values included, once they are known).</summary>
		protected virtual void RewindCycle()
		{
			if (_startupDone)
			{
				Render(0f);
			}
		}

		/// <summary>True when something the tween changes has been destroyed.</summary>
		internal virtual bool IsTargetDestroyed()
		{
			return false;
		}

		public bool IsPlaying()
		{
			return _isActive && _isPlaying && !_isComplete;
		}

		public void Pause()
		{
			_isPlaying = false;
		}

		public void Play()
		{
			_isPlaying = true;
		}

		/// <summary>Goes back to the start and plays. A killed tween stays dead.</summary>
		public void Restart(bool includeDelay = true)
		{
			if (!_isActive)
			{
				return;
			}
			Rewind();
			_isPlaying = true;
		}

		/// <summary>Stops the tween for good; with complete it first jumps to its end, running its callbacks.</summary>
		public void Kill(bool complete = false)
		{
			if (!_isActive)
			{
				return;
			}
			if (complete && !_isComplete)
			{
				if (!_startupDone)
				{
					Startup();
					_startupDone = true;
				}
				_position = duration;
				Render(duration);
				_isComplete = true;
				if (onComplete != null)
				{
					onComplete();
				}
			}
			_isActive = false;
		}

		internal void Rewind()
		{
			_position = 0f;
			_completedLoops = 0;
			_isComplete = false;
			RewindCycle();
		}

		/// <summary>
		/// Moves the tween on by the given seconds: renders each cycle up to its end, restarts it while
		/// loops remain, and completes it (OnComplete) after the last one.
		/// </summary>
		internal void Advance(float seconds)
		{
			if (!_isActive || _isComplete)
			{
				return;
			}
			if (!_startupDone)
			{
				Startup();
				_startupDone = true;
			}
			float remaining = seconds;
			while (_isActive)
			{
				if (remaining >= duration - _position)
				{
					remaining -= duration - _position;
					_position = duration;
				}
				else
				{
					_position += remaining;
					remaining = 0f;
				}
				Render(_position);
				if (!_isActive || _position < duration)
				{
					return;
				}

				_completedLoops++;
				if (loops >= 0 && _completedLoops >= loops)
				{
					_isComplete = true;
					if (onComplete != null)
					{
						onComplete();
					}
					if (!isNested)
					{
						_isActive = false;
					}
					return;
				}

				_position = 0f;
				RewindCycle();
				if (duration <= 0f || remaining <= 0f)
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// Tweens one value of one target from the value it has when the tween starts to an end value.
	/// </summary>
	public class Tweener : Tween
	{
		internal Ease ease = Ease.OutQuad;

		private readonly object _target;
		private readonly Func<Action<float>> _startup;
		private Action<float> _apply;

		/// <param name="startup">Reads the start value and returns what sets the value for an eased progress 0..1.</param>
		internal Tweener(object target, float duration, Func<Action<float>> startup)
		{
			_target = target;
			this.duration = duration;
			_startup = startup;
			DOTween.Add(this);
		}

		internal override object Target { get { return _target; } }

		internal override bool IsTargetDestroyed()
		{
			UnityEngine.Object unityObject = _target as UnityEngine.Object;
			return _target != null && unityObject == null;
		}

		protected override void Startup()
		{
			_apply = _startup();
		}

		protected override void Render(float cyclePosition)
		{
			if (IsTargetDestroyed())
			{
				return;
			}
			float t = duration > 0f ? cyclePosition / duration : 1f;
			_apply(EaseCurve.Evaluate(ease, t));
		}
	}

	/// <summary>
	/// A timeline of tweens, intervals and callbacks played one after another.
	/// </summary>
	public sealed class Sequence : Tween
	{
		private class Entry
		{
			public float time;
			public Tween tween;
			public TweenCallback callback;
			public bool done;
		}

		private readonly List<Entry> _entries = new List<Entry>();

		internal Sequence()
		{
			DOTween.Add(this);
		}

		/// <summary>Adds the tween at the end of the timeline; from then on the sequence drives it.</summary>
		public Sequence Append(Tween tween)
		{
			DOTween.Remove(tween);
			tween.isNested = true;
			_entries.Add(new Entry { time = duration, tween = tween });
			duration += tween.FullDuration;
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			_entries.Add(new Entry { time = duration, callback = callback });
			return this;
		}

		internal override bool IsTargetDestroyed()
		{
			foreach (Entry entry in _entries)
			{
				if (entry.tween != null && entry.tween.IsTargetDestroyed())
				{
					return true;
				}
			}
			return false;
		}

		protected override void Render(float cyclePosition)
		{
			for (int i = 0; i < _entries.Count && IsActiveInternal; i++)
			{
				Entry entry = _entries[i];
				if (entry.done || cyclePosition < entry.time)
				{
					continue;
				}
				if (entry.callback != null)
				{
					entry.done = true;
					entry.callback();
				}
				else
				{
					float local = Math.Min(cyclePosition - entry.time, entry.tween.FullDuration);
					entry.tween.Advance(local - entry.tween.ElapsedForSequence);
					entry.tween.ElapsedForSequence = local;
					entry.done = local >= entry.tween.FullDuration;
				}
			}
		}

		protected override void RewindCycle()
		{
			// Later tweens go back first, so a value tweened twice ends at its first start.
			for (int i = _entries.Count - 1; i >= 0; i--)
			{
				Entry entry = _entries[i];
				entry.done = false;
				if (entry.tween != null)
				{
					entry.tween.ElapsedForSequence = 0f;
					entry.tween.Rewind();
				}
			}
		}
	}

	/// <summary>The ease curves: each maps a time fraction 0..1 to a progress fraction.</summary>
	internal static class EaseCurve
	{
		public static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.InQuad:
					return t * t;
				case Ease.OutQuad:
					return t * (2f - t);
				case Ease.OutCubic:
					float u = t - 1f;
					return u * u * u + 1f;
				default:
					return t;
			}
		}
	}
}
