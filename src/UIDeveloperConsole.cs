/*
 * Developer console that mirrors the shared debug logger's text into a UI label once per second
 * while it is enabled. Clearing empties both the logger and the label. The stage check appends a
 * report of every stage's errors to the logger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDeveloperConsole : MonoBehaviour 
{
	public Text textConsole;

	void OnEnable()
	{
		textConsole.text = string.Empty;
		StartCoroutine(CheckDebugLog());
	}

	void OnDisable()
	{
		StopCoroutine(CheckDebugLog());
	}

	private IEnumerator CheckDebugLog()
	{
		while (true)
		{
			// The logger's stack is the single store, so lines added from anywhere show up here on
			// the next one-second poll.
			textConsole.text = SaveGameManager.instance.debugLogger.stack;
			yield return new WaitForSeconds(1.0f);
		}
	}

	private void ClearLog()
	{
		SaveGameManager.instance.debugLogger.stack = string.Empty;
		textConsole.text = string.Empty;
	}

	private void AddLog(string log)
	{
		// The label is not updated here. It picks up the new text on the next poll.
		SaveGameManager.instance.debugLogger.stack += log;
	}

	public void OnClearButtonClicked()
	{
		ClearLog();
	}

	public void OnCheckStagesButtonClicked()
	{
		string checkText = "\n";
		List<StageData> allStages = InventoryData.instance.GetAllStages();
		for (int i = 0; i < allStages.Count; ++i)
		{
			var stage = allStages[i];
			string error = stage.CheckErrors();
			// Stages returning null or an empty string count as error-free and add nothing to the
			// report.
			if (error != null && error.Length > 0)
			{
				checkText += error + "\n";
			}
		}
		checkText += "Comprobación terminada";
		AddLog(checkText);
	}
}
