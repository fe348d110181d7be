/*
 * Copies the canRun, canJump and canRoll flags onto the player's on-foot vehicle, then moves to
 * the next step after nextStepDelay seconds. If the vehicle has no such component the flags are
 * skipped, but the step still advances.
 */
using UnityEngine;
using System.Collections;

public class TutorialStepEnableOnFootVehicleParams : TutorialStep
{
    public float nextStepDelay;
    public bool canRun = true;
    public bool canJump = true;
    public bool canRoll = true;
    
    private void Start()
    {
        MamboVehicleOnFoot onFootVehicle = Mambo.GetPlayer().vehicle.GetComponent<MamboVehicleOnFoot>();

        if(onFootVehicle != null)
        {
            onFootVehicle.canRun = canRun;
            onFootVehicle.canJump = canJump;
            onFootVehicle.canRoll = canRoll;
        }

        StartCoroutine(GoNextStep());
    }

    private IEnumerator GoNextStep()
    {
        // WaitForSeconds uses scaled time, so a zero time scale stalls the step.
        yield return new WaitForSeconds(nextStepDelay);
        NextStep();
    }
}
