/*
 * Sends the tutorial-completed analytics event at once. After three scaled seconds it raises the
 * tutorial finish event and moves on.
 */
using UnityEngine;
using System.Collections;

public class TutorialStepFinish : TutorialStep
{
    private float delay = 3.0f;
    
    private void Start()
    {
        StartCoroutine (Finish ());
    }
    
    private IEnumerator Finish()
    {
        // FTUE - Tutorial Completed
        DeltaDNAManager.SendFTUE ("Tutorial_Completed");
        
        yield return new WaitForSeconds(delay);

        EventManager.instance.onTutorialFinish.Invoke();
        NextStep();
    }
}
