// Stands in for Google Play Games' PlayGamesHelperObject (GooglePlayGames.OurUtils): the hidden object
// that hands the service's answers to the game on its own frame loop. Plain stand-in: actions queued
// with RunOnGameThread run in the object's next Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.OurUtils
{
	public class PlayGamesHelperObject : MonoBehaviour
	{
		private static PlayGamesHelperObject _instance;
		private static readonly List<Action> _queue = new List<Action>();

		static PlayGamesHelperObject()
		{
			EngineLoop.Resetting += _queue.Clear;
		}

		/// <summary>Makes the helper object once (it survives scene loads).</summary>
		public static void CreateObject()
		{
			if (_instance != null)
			{
				return;
			}
			GameObject helper = new GameObject("PlayGames_QueueRunner");
			DontDestroyOnLoad(helper);
			_instance = helper.AddComponent<PlayGamesHelperObject>();
		}

		/// <summary>Runs the action on the game's frame loop, in the helper's next Update.</summary>
		public static void RunOnGameThread(Action action)
		{
			CreateObject();
			_queue.Add(action);
		}

		void Update()
		{
			Action[] actions = _queue.ToArray();
			_queue.Clear();
			foreach (Action action in actions)
			{
				action();
			}
		}
	}
}
