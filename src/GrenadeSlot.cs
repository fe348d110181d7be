/*
 * Holds one grenade type with a count that the setter clamps to 0..maxGrenades, so 5 with a max of
 * 3 becomes 3.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

[System.Serializable]
public class GrenadeSlot {
	
	public GrenadeData data;
    public int maxGrenades;
    private int _numGrenades;
    public int numGrenades {
        get { return _numGrenades; }
        set { _numGrenades = Mathf.Clamp(value, 0, maxGrenades); }
    }
    
}
