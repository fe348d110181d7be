/*
 * arg1 is cast to a VehicleData.Type and arg2 is the number of kills needed with it. It completes
 * once GameManager's kill count for that vehicle type reaches arg2 and shows ": kills/target".
 */
using UnityEngine;

public class MissionKillEnemiesOnVehicle : Mission
{
    private VehicleData.Type _vehicleType;
    private int _numKills;
    
    private void Start()
    {
        _vehicleType = (VehicleData.Type)(arg1);
        _numKills = arg2;
    }
    
    private void Update()
    {
        GameManager gameManager = GameManager.instance;
        int numKills = gameManager.GetNumKillsByVehicleType(_vehicleType);
        isComplete |= numKills >= _numKills;
        _progressionText = string.Format(": {0}/{1}", numKills, _numKills);
    }
}
