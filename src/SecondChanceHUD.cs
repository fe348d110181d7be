using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class is responsible for showing the 'magic' hud of 'Watch ad to pickup the same gun again'
/// </summary>
public class SecondChanceHUD : MonoBehaviour
{
	/// <summary>
	/// Background slider where the circle goes over
	/// </summary>
	public Slider slider;

	/// <summary>
	/// Second chance effect duration
	/// </summary>
	public float duration = 5;

	/// <summary>
	/// Seconds left, counted in unscaled time so a zero timeScale does not stop the countdown.
	/// </summary>
	private float _remaining;

	//---
	//MONO BEHAVIOUR FUNCTIONS
	//---
	private void OnEnable()
	{
		slider.value = 1;

		//Start remaining time countdown
		_remaining = duration;
	}

	private void Update()
	{
		_remaining -= Time.unscaledDeltaTime;
		// Maps remaining time to 1..0; for duration 5 and 2 s left the slider shows 0.4.
		slider.value = Mathf.InverseLerp(0, duration, _remaining);

		// Timeout counts as refusal; the object disables itself, so the event is raised once.
		if (_remaining <= 0)
		{
			EventManager.instance.onSecondChanceRefused.Invoke();
			gameObject.SetActive(false);
		}
	}

	//---
	//BUTTON EVENT
	//---
	public void OnViewVideoButtonClick()
	{
		// Disabling right away stops Update from also firing the refusal event.
		EventManager.instance.onSecondChanceAccepted.Invoke();
		gameObject.SetActive(false);
	}
}
