/*
 * Spawns a shooter and a wait text on the HUD. The first player trigger event unlocks rolling,
 * starts slow motion, shows the instruction text and removes the wait text. The first roll event
 * stops slow motion, sends the swipe-down analytics event and runs Finish. Each handler acts once
 * because of its flag.
 */
using UnityEngine;
using System.Collections;

public class TutorialStepRoll : TutorialStep
{
    public Transform textRoot;
    public Transform shooterPrefab;
    public Transform waitTextPrefab;
    
    private bool _triggered;
    private bool _rolled;

    private Transform _waitText;

    private void Start()
    {
        Transform shooter = Instantiate(shooterPrefab);
        // Placed at x 10, three units above the highest terrain point.
        shooter.position = new Vector3(10, Terrain2D.GetTerrain2D().terrainMaxHeight+3.0f, 0);
        _waitText = Instantiate(waitTextPrefab, CanvasHUD.GetHUD().transform);
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.instance.onTutorialPlayerTriggerEnter.AddListener(OnTutorialPlayerTriggerEnter);
        EventManager.instance.onVehicleRoll.AddListener(OnVehicleRoll);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.instance.onTutorialPlayerTriggerEnter.RemoveListener(OnTutorialPlayerTriggerEnter);
        EventManager.instance.onVehicleRoll.RemoveListener(OnVehicleRoll);
    }

    private void OnTutorialPlayerTriggerEnter()
    {
        if(!_triggered)
        {
            _triggered = true;

            // Rolling is unlocked only at the trigger, so the roll that ends the step follows the
            // prompt.
            Mambo.GetPlayer().vehicle.GetComponent<MamboVehicleOnFoot>().canRoll = true;
            
            EnableSlowMotion();

            textRoot.gameObject.SetActive(true);

            if(_waitText != null)
            {
                Destroy(_waitText.gameObject);
                _waitText = null;
            }
        }
    }

    private void OnVehicleRoll()
    {
        if(!_rolled)
        {
            _rolled = true;
            
            DisableSlowMotion();

            DeltaDNAManager.SendFTUE ("Tutorial_Swipedown");

            StartCoroutine(Finish());
        }
    }

    private IEnumerator Finish()
    {
        yield return new WaitForSeconds(0.2f);

        // The dodge sound is spawned at the player 0.2 s after the roll. The step then waits 0.5 s
        // more, 0.7 s in total, before advancing.
        Transform rollSound = Instantiate(SfxManager.instance.compositeDodge);
        rollSound.position = Mambo.GetPlayer().transform.position;

        yield return new WaitForSeconds(0.5f);

        NextStep();

        yield return null;
    }
}
