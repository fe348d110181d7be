/*
 * Grenade tutorial step. On start it shows the grenade button with its hint and spawns a tutorial
 * truck, and it advances when the truck destroyed event arrives. Each button click hides the hint
 * and locks the button for three seconds. On disable it hides the button, unlocks it and refills
 * grenades.
 */
using UnityEngine;
using System.Collections;

public class TutorialStepGrenade : TutorialStep
{
    public EnemyTutorialTruck enemyPrefab;
    
    private GrenadeButtonHUD _grenadeButton;
    
    private void Start()
    {
        _grenadeButton = CanvasHUD.GetHUD().grenadeButton;
        _grenadeButton.gameObject.SetActive(true);
        _grenadeButton.tutorial.gameObject.SetActive(true);

        EnemyTutorialTruck enemy = Instantiate(enemyPrefab);
        // Placed at x 13, two units above the highest terrain point.
        enemy.transform.position = new Vector3(13, Terrain2D.GetTerrain2D().terrainMaxHeight+2, 0);
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.instance.onGrenadeButtonClick.AddListener (OnGrenadeButtonClick);
        EventManager.instance.onEnemyTutorialTruckDestroyed.AddListener (OnEnemyTutorialTruckDestroyed);
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.instance.onGrenadeButtonClick.RemoveListener (OnGrenadeButtonClick);
        EventManager.instance.onEnemyTutorialTruckDestroyed.RemoveListener (OnEnemyTutorialTruckDestroyed);

        // Stopping coroutines first prevents a pending ActivateButton from showing the hint again
        // after the step has ended.
        StopAllCoroutines();

        _grenadeButton.gameObject.SetActive(false);
        _grenadeButton.tutorial.gameObject.SetActive(false);
        _grenadeButton.button.interactable = true;
        GrenadeSlot grenadeSlot = Mambo.GetPlayer().vehicle.GetGrenadeSlot();
        // Grenades used during the tutorial are restored to maxGrenades.
        grenadeSlot.numGrenades = grenadeSlot.maxGrenades;
    }
    
    private void OnGrenadeButtonClick()
    {
        _grenadeButton.tutorial.gameObject.SetActive(false);
        // The button stays locked until ActivateButton unlocks it three scaled seconds later.
        _grenadeButton.button.interactable = false;
        
        // FTUE - Tutorial Grenade
        DeltaDNAManager.SendFTUE ("Tutorial_Granade");

        StartCoroutine(ActivateButton());
    }

    private void OnEnemyTutorialTruckDestroyed()
    {
        NextStep();
    }

    private IEnumerator ActivateButton()
    {
        yield return new WaitForSeconds(3f);
        
        _grenadeButton.tutorial.gameObject.SetActive(true);
        _grenadeButton.button.interactable = true;
    }
}
