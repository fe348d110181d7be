/*
 * Adds frame time only while the player's vehicle is of type arg1 and completes when the whole
 * seconds reach arg2. The time need not be continuous.
 */
using UnityEngine;

public class MissionVehicleDuration : Mission
{
    private VehicleData.Type _vehicleType;
    private int _seconds;

    private float _elapsed;

    private void Start()
    {
        _vehicleType = (VehicleData.Type)(arg1);
        _seconds = arg2;                  
    }
    
    private void Update()
    {
        if(Mambo.GetPlayer().vehicle.data.type == _vehicleType)
        {
            _elapsed += Time.deltaTime;
        }
        
        // The cast truncates, so for example 4.9 s does not meet a 5 s goal.
        isComplete |= (int)_elapsed >= _seconds;
    }
}
