/*
 * Runs the laser-beam special action: a HUD button click fires a laser Gun at the player's first
 * shootable target, or to the right when there is none. The click only schedules the shot. Update
 * fires it once the player's body is active and otherwise drops the request after 0.2 seconds.
 * Vehicle-change and body-initialized events keep the button shown only while the player's body is
 * active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MamboSpecialActionCiclops : MonoBehaviour
{
    public Gun laserBeamPrefab;
    public AudioClip audioClipCharge;
    public AudioClip audioClipFire;
    public Sprite buttonIcon;
    
    private bool _scheduleAction;
    /// <summary>
    /// Counts the seconds a scheduled action has waited, and each click resets it to 0.
    /// </summary>
    public float _elapsedAction = 2f;

    public void Start()
    {
        SpecialActionButtonHUD buttonHUD = CanvasHUD.GetHUD().specialActionButton;
        buttonHUD.icon.sprite = this.buttonIcon;
        CheckButton();
    }

    private void CheckButton()
    {
        // Only show on main mambo
        bool enabled = Mambo.GetPlayer().body.isActiveAndEnabled;
        SpecialActionButtonHUD buttonHUD = CanvasHUD.GetHUD().specialActionButton;
        // The button follows the body's active state and is hidden whenever the body is inactive.
        buttonHUD.gameObject.SetActive(enabled);
    }

    private void OnEnable()
    {
        // Listeners are added on enable and removed on disable, so a disabled component receives
        // no clicks.
        EventManager.instance.onSpecialActionButtonClick.AddListener(OnSpecialActionButtonClick);
        EventManager.instance.onVehicleChange.AddListener(OnVehicleChange);
        EventManager.instance.onMamboBodyInitialized.AddListener(OnMamboBodyInitialized);
    }
    
    private void OnDisable()
    {
        EventManager.instance.onSpecialActionButtonClick.RemoveListener(OnSpecialActionButtonClick);
        EventManager.instance.onVehicleChange.RemoveListener(OnVehicleChange);
        EventManager.instance.onMamboBodyInitialized.RemoveListener(OnMamboBodyInitialized);
    }
    
    private void OnSpecialActionButtonClick() {
        this._scheduleAction = true;
        this._elapsedAction = 0.0f;
    }
    
    private void OnVehicleChange() {
        CheckButton();
    }

    private void OnMamboBodyInitialized()
    {
        CheckButton();
    }
    
    private void Update()
    {
        if(_scheduleAction) {
            if(this.CanExecuteSpecialAction()) {
                ExecuteSpecialAction();
            } else {
                _elapsedAction += Time.deltaTime;
                // A click that cannot run within 0.2 seconds of scaled time is dropped rather than
                // kept pending.
                if (_elapsedAction >= 0.2f)
                {
                    _scheduleAction = false;
                }
            }
        }
    }

    private bool CanExecuteSpecialAction()
    {
        Mambo mambo = Mambo.GetPlayer();
        if (mambo.body.isActiveAndEnabled)
        {
            return true;
        }
        return false;
    }

    private void ExecuteSpecialAction() {
        Mambo mambo = Mambo.GetPlayer();
        Enemy enemyTarget = null;
        // Takes the first target that can be shot, if any.
        for(int i = 0; i < mambo.shootingTargets.Count; i++) {
            // Null entries are skipped, and the first enemy that can be shot is chosen.
            if(mambo.shootingTargets[i] != null && mambo.shootingTargets[i].CanBeShot()) {
                enemyTarget = mambo.shootingTargets[i];
                break;
            }
        }
        // Without a target, the beam aims one unit to the right of the player.
        Vector2 targetPosition = (Vector2)mambo.transform.position + Vector2.right;
        if (enemyTarget != null) {
            targetPosition = enemyTarget.transform.position;
        }
        Gun laserBeam = Instantiate(laserBeamPrefab);
        laserBeam.transform.position = mambo.transform.position;
        laserBeam.targetPosition = targetPosition;
        laserBeam.enemyGun = false;
        laserBeam.firePower = 1;
        
        StartCoroutine(PlayAudioClips());
        
        // The request is cleared and the HUD cooldown started right after spawning, so one click
        // fires one beam.
        _scheduleAction = false;
        CanvasHUD.GetHUD().specialActionButton.RunCooldown();
    }

    IEnumerator PlayAudioClips()
    {
        // Play charging sound
        AudioManager.instance.gameSource.PlayOneShot(audioClipCharge);
        // WaitForSeconds uses scaled time, so the gap between the charge and fire sounds grows
        // under bullet time.
        yield return new WaitForSeconds(0.3f);
        
        // Play shooting sound
        AudioManager.instance.gameSource.PlayOneShot(audioClipFire);
        yield return null;
    }
}
