/*
 * Records game victory through an event listener that is active only while the component is
 * enabled. From then on it completes as soon as the player vehicle's health bar is at maximum. The
 * check runs every frame after victory, not only at the moment of victory.
 */
using UnityEngine;

public class MissionFullHealth : Mission
{
    private bool _victory;
    
    private void OnEnable()
    {
        EventManager.instance.onGameVictory.AddListener(OnGameVictory);
    }
    
    private void OnDisable()
    {
        EventManager.instance.onGameVictory.RemoveListener(OnGameVictory);
    }
    
    private void OnGameVictory()
    {
        _victory = true;
    }

    private void Update()
    {
        if(_victory)
        {
            HealthBar healthBar = Mambo.GetPlayer().vehicle.GetHealthBar();
            isComplete |= healthBar.health >= healthBar.maxHealth;
        }
    }
}
