/*
 * Slides this object across the middle of the screen in three linear legs, horizontally or
 * vertically depending on type. The legs are an entry move to near the centre, a drift across a
 * band that is midPercentage of the screen, and an exit to the mirror of the start position. An
 * optional sound plays before each leg, and the object is destroyed at the end when destroyOnEnd
 * is set.
 */
using DG.Tweening;
using UnityEngine;

public class UIFullScreenTransition : MonoBehaviour
{
	public enum Type { Horizontal, Vertical }

	public Type type;

	//---
	[Header("Audio")]
	public AudioClip audioClipOnEnter;
	public AudioClip audioClipOnMove;
	public AudioClip audioClipOnExit;

	public float entryDuration = 0.25f;
	public float duration = 4;
	public float midPercentage = 0.25f;
	public bool destroyOnEnd = true;

	void Start()
	{
		if (type == Type.Horizontal)
		{
			// Targets are computed from camera pixel sizes, so the transform must be in screen
			// pixel space for the movement to land centred.
			float w = Camera.main.pixelWidth;
			float hw = w * 0.5f;
			float midSide = w * midPercentage;

			float middlePosX, endPosX;

			// For example, with width 1000 and midPercentage 0.25, midSide is 250. An object
			// starting left of 500 enters to 375, drifts to 625 and exits to 1000 minus its start
			// x.
			if (transform.position.x < hw)
			{
				middlePosX = hw - (midSide * 0.5f);
				endPosX = middlePosX + midSide;
			}
			else
			{
				middlePosX = hw + (midSide * 0.5f);
				endPosX = middlePosX - midSide;
			}

			// The exit target uses the position read when Start builds the sequence, which is the
			// start position, so the object leaves on the opposite side.
			var finalSeq = DOTween.Sequence().AppendCallback(PlayOnEnterAudioClip).Append(transform.DOMoveX(middlePosX, entryDuration).SetEase(Ease.Linear))
												.AppendCallback(PlayOnMoveAudioClip).Append(transform.DOMoveX(endPosX, duration).SetEase(Ease.Linear))
												.AppendCallback(PlayOnExitAudioClip).Append(transform.DOMoveX(hw + (hw - transform.position.x), entryDuration).SetEase(Ease.Linear));

			if (destroyOnEnd)
			{
				finalSeq.OnComplete(DestroyCallback);
			}
		}
		else
		{
			float h = Camera.main.pixelHeight;
			float hh = h * 0.5f;
			float midSide = h * midPercentage;

			float middlePosY, endPosY;

			if (transform.position.y < hh)
			{
				middlePosY = hh - (midSide * 0.5f);
				endPosY = middlePosY + midSide;
			}
			else
			{
				middlePosY = hh + (midSide * 0.5f);
				endPosY = middlePosY - midSide;
			}

			var finalSeq = DOTween.Sequence().AppendCallback(PlayOnEnterAudioClip).Append(transform.DOMoveY(middlePosY, entryDuration).SetEase(Ease.Linear))
											.AppendCallback(PlayOnMoveAudioClip).Append(transform.DOMoveY(endPosY, duration).SetEase(Ease.Linear)).
											AppendCallback(PlayOnExitAudioClip).Append(transform.DOMoveY(hh + (hh - transform.position.y), entryDuration).SetEase(Ease.Linear));

			if (destroyOnEnd)
			{
				finalSeq.OnComplete(DestroyCallback);
			}
		}
	}

	private void PlayOnEnterAudioClip()
	{
		if (audioClipOnEnter != null)
		{
			AudioManager.instance.guiSource.PlayOneShot(audioClipOnEnter);
		}
	}

	private void PlayOnMoveAudioClip()
	{
		if (audioClipOnMove != null)
		{
			AudioManager.instance.guiSource.PlayOneShot(audioClipOnMove);
		}
	}

	private void PlayOnExitAudioClip()
	{
		if (audioClipOnExit != null)
		{
			AudioManager.instance.guiSource.PlayOneShot(audioClipOnExit);
		}
	}

	private void DestroyCallback()
	{
		Destroy(gameObject);
	}
}
