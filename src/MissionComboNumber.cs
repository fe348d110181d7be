/*
 * Completes once the longest combo reaches arg1. It sets no progress text.
 */
using UnityEngine;

public class MissionComboNumber : Mission
{
    int _combo;
    
    private void Start()
    {
        _combo = arg1;
    }
    
    private void Update()
    { 
        isComplete |= GameManager.instance.maxCombo >= _combo;
    }
}
