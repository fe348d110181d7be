/*
 * Renders one bar of a level indicator, either in a steady enabled or disabled colour or blinking.
 * Blinking uses a looping DOTween sequence that is created paused on the first update and killed
 * on destroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UILevelBar : MonoBehaviour
{	private bool _blink;
	private bool _barEnabled;

	public Image image;
	public Color enabledColor;
	public Color disabledColor;

	private Sequence _sequence;

	public bool blink
	{
		get { return _blink; }
		set
		{
			_blink = value;
			UpdateInfo();
		}
	}

	public bool barEnabled
	{
		get { return _barEnabled; }
		set
		{
			_barEnabled = value;
			UpdateInfo();
		}
	}

	void OnEnable()
	{
		UpdateInfo();
	}

	void OnDestroy()
	{
		if (_sequence != null)
		{
			_sequence.Kill();
		}
	}



	void UpdateInfo()
	{
		if (_sequence == null)
		{
			_sequence = DOTween.Sequence();
			_sequence.Append(image.DOColor(enabledColor, 0.35f));
			_sequence.Append(image.DOColor(disabledColor, 0.35f));
			_sequence.AppendInterval(0.25f);
			_sequence.SetLoops(-1);
			_sequence.Pause();
		}


		// The sequence restarts only when it is not already playing, so repeated blink assignments
		// don't reset the cycle; turning blink off pauses it and applies the static colour.
		if (_blink)
		{
			if (!_sequence.IsPlaying())
			{
				image.color = disabledColor;
				_sequence.Restart(true);
			}
		}
		else
		{
			if (_sequence.IsPlaying())
			{
				_sequence.Pause();
			}
			image.color = _barEnabled ? enabledColor : disabledColor;
		}
	}
}
