/*
 * Energy panel that refreshes every 0.1 seconds while enabled. It hides every purchase option at
 * full energy. Otherwise it shows the buy button and a countdown to the next reload, and shows the
 * free-energy video only when energy is zero. A finished video adds energy only when its success
 * event carries the request ID this panel stored.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIEnergyPanel : UIForm 
{
	public UIFormButton buyButton;
	public UIFormButton videoButton;
	public Transform timeRoot;
	public Text timeText;
	public Text gainEnergyText;
	public CurrencyPrice fillEnergyPrice;
	public int videoEnergy = 2;

	private int _videoRequestID = -1;

	void Start()
	{
		gainEnergyText.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("VideoFreeEnergy"), videoEnergy);
		buyButton.SetPrice(fillEnergyPrice);
		UpdatePanel();
	}

	void OnEnable() 
	{
		EventManager.instance.onVideoRewardSuccessEvent.AddListener(OnVideoRewardSuccessEvent);
		StartCoroutine(UpdatePanel());
	}

	void OnDisable()
	{
		EventManager.instance.onVideoRewardSuccessEvent.RemoveListener(OnVideoRewardSuccessEvent);
		StopCoroutine(UpdatePanel());
	}

	private IEnumerator UpdatePanel()
	{
		while (true)
		{
			int energy = PlayerStats.instance.currencyEnergy;
			int maxEnergy = PlayerStats.instance.maxEnergy;

			if (energy >= maxEnergy)
			{
				buyButton.gameObject.SetActive(false);
				timeRoot.gameObject.SetActive(false);
				videoButton.gameObject.SetActive(false);
			}
			else
			{
				buyButton.gameObject.SetActive(true);
				timeRoot.gameObject.SetActive(true);
				videoButton.gameObject.SetActive(energy == 0);
				TimeSpan time = CurrencyManager.instance.GetRemainingTimeForNextEnergyReload();
				// Rebuilding the TimeSpan from hours, minutes and seconds drops the days and the
				// fractions, so 1 day 2:03:04.5 is shown as "02:03:04".
				TimeSpan fixedTime = new TimeSpan(time.Hours, time.Minutes, time.Seconds);
				timeText.text = fixedTime.ToString();
			}

			yield return new WaitForSeconds(0.1f);
		}
	}

	public void OnFillEnergyBought()
	{
		// Fills exactly up to maxEnergy. If energy is already at or above the maximum, nothing is
		// added.
		int toAdd = PlayerStats.instance.maxEnergy - CurrencyManager.instance.GetCurrency(CurrencyData.Type.Energy);
		if (toAdd > 0)
		{
			CurrencyManager.instance.AddCurrency(CurrencyData.Type.Energy, toAdd);
		}
	}

	public void OnButtonVideoClicked()
	{
		// The ID is kept so success events from other video requests are ignored.
		_videoRequestID = VideoRewardManager.instance.RequestAndPlayVideo(true, DeltaDNAManager.AdReward.FillEnergy);
	}

	private void OnVideoRewardSuccessEvent(int requestID)
	{
		if (_videoRequestID == requestID)
		{
			// Caps the reward at the remaining room: with videoEnergy 2, max 10 and 9 held, only 1
			// is added.
			int toAdd = Mathf.Min(videoEnergy, PlayerStats.instance.maxEnergy - CurrencyManager.instance.GetCurrency(CurrencyData.Type.Energy));
			if (toAdd > 0)
			{
				CurrencyManager.instance.AddCurrency(CurrencyData.Type.Energy, toAdd);
			}
			UpdatePanel();
		}
	}
}
