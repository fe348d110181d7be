/*
 * Shows one of the three game missions, chosen by missionNumber, together with a tick or a cross.
 * In game mode, Update polls the mission every frame and rewrites its HUD string. It plays the
 * complete or fail animation once, because an already active tick or cross stops it from
 * replaying. With inGameBehaviour off, the row shows only the base string and is set up once in
 * Start.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class SecondaryMissionHUD : MonoBehaviour
{
	public enum Type { Mission1, Mission2, Mission3 }

	//---
	public Type missionNumber;
	public Text text;
	public Image tick;
	public Image cross;

	public AudioClip audioClipComplete;

	private Mission _mission;
	private bool _didPlayAnimation;

	public bool inGameBehaviour = true;

	void Start()
	{
		switch (missionNumber)
		{
			case Type.Mission1: _mission = GameManager.instance.mainMission; break;
			case Type.Mission2: _mission = GameManager.instance.subMission1; break;
			case Type.Mission3: _mission = GameManager.instance.subMission2; break;
		}

		// When GameManager's mission slot is null, the row keeps its layout as is, and Update also
		// skips it.
		if (_mission != null)
		{
			if (inGameBehaviour)
			{
				text.text = _mission.GetHUDString();

				tick.gameObject.SetActive(_mission.isComplete);
				cross.gameObject.SetActive(_mission.isFailed);

				if (_mission.isRewarded)
				{
					PlayRewardedAnimation();
				}
			}
			else
			{
				text.text = _mission.GetBaseString();

				// The icons are hidden unless one of the public Play methods has already run on
				// this row before Start.
				if (!_didPlayAnimation)
				{
					tick.gameObject.SetActive(false);
					cross.gameObject.SetActive(false);
				}
			}
		}
	}

	void Update()
	{
		if (_mission != null && inGameBehaviour)
		{
			// Completion is checked first, so a mission flagged as both complete and failed shows
			// the tick.
			if (_mission.isComplete)
			{
				if (!tick.gameObject.activeSelf)
				{
					PlayCompleteAnimation();
				}
			}
			else if (_mission.isFailed)
			{
				if (!cross.gameObject.activeSelf)
				{
					PlayFailAnimation();
				}
			}

			text.text = _mission.GetHUDString();
		}
	}

	//---
	//COMPLETE ANIMATION
	//---
	public void PlayCompleteAnimation()
	{
		_didPlayAnimation = true;

		tick.gameObject.SetActive(true);
		cross.gameObject.SetActive(false);

		tick.color = new Color(1, 1, 1, 0);
		tick.DOFade(1, 0.15f);

		// The tick starts six times its size and transparent, then shrinks to normal over 0.35
		// seconds while fading in over 0.15 seconds.
		tick.transform.localScale = Vector3.one * 6;
		tick.transform.DOScale(1, 0.35f);


		Sequence sequence = DOTween.Sequence();
		sequence.Append(text.DOColor(Color.yellow, 0.25f)).Append(text.DOColor(new Color(1f, 0.75f, 0f), 0.25f));

		AudioManager.instance.guiSource.PlayOneShot(audioClipComplete);
	}

	//---
	//FAIL ANIMATION
	//---
	public void PlayFailAnimation()
	{
		_didPlayAnimation = true;

		tick.gameObject.SetActive(false);
		cross.gameObject.SetActive(true);

		cross.transform.localScale = Vector3.one * 6;
		cross.transform.DOScale(1, 0.35f);

		text.DOFade(0.3f, 0.5f);
	}

	//---
	//REWARDED ANIMATION
	//---
	public void PlayRewardedAnimation()
	{
		_didPlayAnimation = true;

		tick.gameObject.SetActive(true);
		cross.gameObject.SetActive(false);

		text.DOFade(0.3f, 0);
	}
}
