/*
 * Spawns an electric fence and a wait text on the HUD. The first player trigger event unlocks
 * jumping, starts slow motion, shows the instruction text and removes the wait text. The first
 * jump event stops slow motion, sends analytics and advances half a second later. Each handler
 * acts only once because of its flag.
 */
using UnityEngine;
using System.Collections;

public class TutorialStepJump : TutorialStep
{
    public Transform textRoot;
    public Transform electricFencePrefab;
    public Transform waitTextPrefab;
    
    private bool _triggered;
    private bool _jumped;

    private Transform _waitText;

    private void Start()
    {
        Instantiate(electricFencePrefab);
        _waitText = Instantiate(waitTextPrefab, CanvasHUD.GetHUD().transform);
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.instance.onTutorialPlayerTriggerEnter.AddListener(OnTutorialPlayerTriggerEnter);
        EventManager.instance.onVehicleJump.AddListener(OnVehicleJump);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.instance.onTutorialPlayerTriggerEnter.RemoveListener(OnTutorialPlayerTriggerEnter);
        EventManager.instance.onVehicleJump.RemoveListener(OnVehicleJump);
    }

    private void OnTutorialPlayerTriggerEnter()
    {
        if(!_triggered)
        {
            _triggered = true;

            // Jumping is unlocked only once the trigger fires, so the jump that ends the step
            // comes after the prompt.
            Mambo.GetPlayer().vehicle.GetComponent<MamboVehicleOnFoot>().canJump = true;

            EnableSlowMotion();

            textRoot.gameObject.SetActive(true);

            // The reference is cleared after destruction so later checks see it as gone.
            if(_waitText != null)
            {
                Destroy(_waitText.gameObject);
                _waitText = null;
            }
        }
    }

    private void OnVehicleJump()
    {
        if(!_jumped)
        {
            _jumped = true;

            DisableSlowMotion();

            DeltaDNAManager.SendFTUE ("Tutorial_Jump");

            StartCoroutine(Finish());
        }
    }

    private IEnumerator Finish()
    {
        // A scaled-time delay that runs normally because slow motion has just been stopped.
        yield return new WaitForSeconds(0.5f);

        NextStep();

        yield return null;
    }
}
