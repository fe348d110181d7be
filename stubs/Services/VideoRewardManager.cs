// Stands in for the game's rewarded-video ads service, VideoRewardManager. Plain stand-in written from
// the callers (UICrateShowroom, UIEnergyPanel, VictoryCampaignHUD): a request gets an ID and no video is
// watched, so no reward follows. Only a test's own call, VideoRewardManager.TestReportVideoWatched(),
// reports the latest request as watched, through the static event VideoRewardSucceeded (EventManager
// passes it on as onVideoRewardSuccessEvent).
using System;
using System.Collections.Generic;
using UnityEngine;

public class VideoRewardManager : MonoBehaviour
{
	/// <summary>The ID of a request whose video was watched to the end.</summary>
	public static event Action<int> VideoRewardSucceeded;

	private static VideoRewardManager _instance;

	private int _lastRequestID = -1;
	private readonly List<int> _pendingRequestIDs = new List<int>();

	static VideoRewardManager()
	{
		EngineLoop.Resetting += () => VideoRewardSucceeded = null;
	}

	/// <summary>The ads service, made when first asked for; it lives across scenes.</summary>
	public static VideoRewardManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject service = new GameObject("VideoRewardManager");
				DontDestroyOnLoad(service);
				_instance = service.AddComponent<VideoRewardManager>();
			}
			return _instance;
		}
	}

	/// <summary>Asks for a video for this reward and returns the request's ID; no video is watched here.</summary>
	public int RequestAndPlayVideo(bool playWhenLoaded, Enum adReward)
	{
		_lastRequestID++;
		_pendingRequestIDs.Add(_lastRequestID);
		Debug.Log("[VideoRewardManager] Request " + _lastRequestID + " for " + adReward + ": no video watched");
		return _lastRequestID;
	}

	/// <summary>For tests only: the latest pending request's video counts as watched. False if none is pending.</summary>
	public static bool TestReportVideoWatched()
	{
		List<int> pending = instance._pendingRequestIDs;
		if (pending.Count == 0)
		{
			return false;
		}
		int requestID = pending[pending.Count - 1];
		pending.RemoveAt(pending.Count - 1);
		if (VideoRewardSucceeded != null)
		{
			VideoRewardSucceeded(requestID);
		}
		return true;
	}
}
