/*
 * Shows a blinking text while the player's vehicle magazine has zero bullets and hides it as soon
 * as bullets return. Update polls the magazine each frame and switches between two states held in
 * _blinking, either restarting or pausing one looping fade sequence built in Start. The magazine
 * reference is fetched again whenever the vehicle changes.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Blinking reload text. It appears when native magazine of vehicle is empty
/// </summary>
public class ReloadTextHUD : MonoBehaviour
{
	public Magazine magazine;
	public Text text;

	public AudioClip audioClipReload;

	private bool _blinking;

	private Sequence _sequence;

	//---
	//MONO BEHAVIOUR FUNCTIONS
	//---
	private void Start()
	{
		_sequence = DOTween.Sequence();
		_sequence.Append(text.DOFade(0.6f, 0.25f)).Append(text.DOFade(1, 0.25f));
		// A loop count of -1 repeats forever, and the sequence stays paused until the magazine
		// first empties.
		_sequence.SetLoops(-1);
		_sequence.Pause();

		Color color = text.color;
		color.a = 0;
		text.color = color;

		magazine = Mambo.GetPlayer().vehicle.GetMagazine();
	}

	private void Update()
	{
		if (_blinking)
		{
			if (magazine.numBullets > 0)
			{
				_sequence.Pause();

				Color color = text.color;
				color.a = 0;
				text.color = color;

				_blinking = false;
			}
		}
		else
		{
			if (magazine.numBullets == 0)
			{
				Color color = text.color;
				color.a = 1;
				text.color = color;

				_sequence.Restart();

				_blinking = true;
			}
		}
	}

	private void OnEnable()
	{
		EventManager.instance.onVehicleChange.AddListener(OnVehicleChanged);
	}

	private void OnDisable()
	{
		EventManager.instance.onVehicleChange.RemoveListener(OnVehicleChanged);
	}

	private void OnDestroy()
	{
		if (_sequence != null)
		{
			_sequence.Kill();
		}
	}

	//---
	//EVENTS
	//---
	private void OnVehicleChanged()
	{
		magazine = Mambo.GetPlayer().vehicle.GetMagazine();
	}
}
