// Stands in for the Unity engine: coroutines and what they may yield
// (null, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, a nested IEnumerator, a Coroutine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>Waits the given seconds of scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Waits the given seconds of unscaled time.</summary>
	public class WaitForSecondsRealtime : YieldInstruction
	{
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
	}

	/// <summary>Waits until the end of the frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		enum Wait { NextFrame, ScaledTime, UnscaledTime, EndOfFrame, OtherCoroutine }

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool finished;
		Wait wait;
		int yieldFrame;
		double resumeAt;
		Coroutine awaited;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool WaitsForEndOfFrame { get { return !finished && wait == Wait.EndOfFrame; } }

		/// <summary>Whether what it yielded is over, checked after Update.</summary>
		internal bool Ready
		{
			get
			{
				if (finished) return false;
				const double tolerance = 1E-05;
				switch (wait)
				{
					case Wait.NextFrame: return Time.frame > yieldFrame;
					case Wait.ScaledTime: return Time.frame > yieldFrame && Time.scaledTime + tolerance >= resumeAt;
					case Wait.UnscaledTime: return Time.frame > yieldFrame && Time.unscaledTimeValue + tolerance >= resumeAt;
					case Wait.OtherCoroutine: return awaited.finished;
					default: return false;
				}
			}
		}

		/// <summary>Runs the routine to its next yield; a nested IEnumerator runs in its place until it ends.</summary>
		internal void Advance()
		{
			while (!finished)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish();
					return;
				}
				if (finished) return;
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Finish();
						return;
					}
					continue;
				}
				object current = top.Current;
				yieldFrame = Time.frame;
				if (current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				if (current is Coroutine other)
				{
					if (other.finished) continue;
					wait = Wait.OtherCoroutine;
					awaited = other;
				}
				else if (current is WaitForSeconds seconds)
				{
					wait = Wait.ScaledTime;
					resumeAt = Time.scaledTime + seconds.seconds;
				}
				else if (current is WaitForSecondsRealtime realtime)
				{
					wait = Wait.UnscaledTime;
					resumeAt = Time.unscaledTimeValue + realtime.waitTime;
				}
				else if (current is WaitForEndOfFrame)
				{
					wait = Wait.EndOfFrame;
				}
				else
				{
					wait = Wait.NextFrame;
				}
				return;
			}
		}

		void Finish()
		{
			finished = true;
			EngineLoop.coroutines.Remove(this);
			foreach (Coroutine waiting in EngineLoop.coroutines.ToArray())
			{
				if (waiting.wait == Wait.OtherCoroutine && waiting.awaited == this && !waiting.finished) waiting.Advance();
			}
		}

		internal void Stop()
		{
			finished = true;
			EngineLoop.coroutines.Remove(this);
		}
	}
}
