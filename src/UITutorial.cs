/*
 * Runs one step of a tutorial overlay while its object is active. OnEnable starts a coroutine that
 * waits for targetInFront to become active and then reparents it under targetContainer. It also
 * starts a looping scale pulse on the animation target, saves and disables the listed buttons, and
 * sets SaveGameManager.isTutorialActive. OnDisable undoes each of these and activates
 * nextTutorialStep. The step hides itself when buttonHideSender is clicked or when the target's
 * original parent goes inactive; setup scripts fill the public fields before enabling this
 * component.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using SmartLocalization;
using UnityEngine.Events;

public class UITutorial : MonoBehaviour
{
    public Transform targetInFront;
    /// <summary>
    /// Original parent of targetInFront, set only once the coroutine has reparented it. While it is
    /// null, OnDisable skips the restore and Update skips the parent check.
    /// </summary>
    private Transform _targetInFrontParent;
    public Transform targetContainer;
    public bool hideOnTargetParentHide = true;
    public bool worldPositionStays = true;
    public List<Button> disableButtons = new List<Button>();
    /// <summary>
    /// Index-matched with disableButtons; OnDisable restores from it only when both counts are
    /// equal.
    /// </summary>
    private List<bool>  _disableButtonsInteractable = new List<bool>();
    
    [Header("Animation")]
    public bool scaleAnimation = true;
    [ConditionalHide("scaleAnimation")]
    public Transform overrideTargetAnimation;
    private Vector3 _targetAnimationOriginalScale;
    private bool    _targetAnimationOriginalAnimatorEnabled;
    private Sequence _dotSequence;
    
    [Header("Localization")]
    public bool useTextLocalization;
    [ConditionalHide("useTextLocalization")]
    public string textLocalizationKey = string.Empty;
    public Text textPrompt;

    [Header("Button listener")]
    public bool hideOnButtonClick;
    [ConditionalHide("hideOnButtonClick")]
    public Button buttonHideSender;
    
    [Header("Navigation")]
    public Transform nextTutorialStep;

    // Use this for initialization
    void Start ()
    {
        if (useTextLocalization)
        {
            textPrompt.text = LanguageManager.Instance.GetTextValue(textLocalizationKey);
        }
    }

    void OnEnable()
    {
        // Started by name so that OnDisable can stop it by the same name if the target never
        // became active.
        StartCoroutine("TargetInFrontCoroutine");
        
        if (hideOnButtonClick && buttonHideSender != null)
        {
            buttonHideSender.onClick.AddListener(OnButtonHideSenderClick);
        }

        if (scaleAnimation)
        {
            if (overrideTargetAnimation == null)
            {
                // The fallback is stored in the field itself, so it stays in place for later
                // enables.
                overrideTargetAnimation = targetInFront;
            }
            
            if (overrideTargetAnimation != null)
            {
                _targetAnimationOriginalScale = overrideTargetAnimation.localScale;
                Animator animator = overrideTargetAnimation.GetComponent<Animator>();
                if (animator != null)
                {
                    _targetAnimationOriginalAnimatorEnabled = animator.enabled;
                    // The Animator is turned off so it cannot overwrite the tween's scale;
                    // OnDisable restores its earlier enabled state.
                    animator.enabled = false;
                }
                // Pulses to an absolute scale of 1.05 and back, 0.5 s each way, looping forever
                // (-1) until OnDisable kills it.
                _dotSequence = DOTween.Sequence().Append(overrideTargetAnimation.DOScale(1.05f, 0.5f)).Append(overrideTargetAnimation.DOScale(1.0f, 0.5f)).SetLoops(-1);
            }
        }

        _disableButtonsInteractable.Clear();
        for (int i = 0; i < disableButtons.Count; i++)
        {
            _disableButtonsInteractable.Add(disableButtons[i].interactable);
            disableButtons[i].interactable = false;
        }

        SaveGameManager.isTutorialActive = true;
    }

    private IEnumerator TargetInFrontCoroutine()
    {
        if (targetInFront != null)
        {
            while (!targetInFront.gameObject.activeInHierarchy)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.1f);
            _targetInFrontParent = targetInFront.parent;
            targetInFront.SetParent(targetContainer, worldPositionStays);
        }
        yield return null;
    }

    void OnDisable()
    {
        StopCoroutine("TargetInFrontCoroutine");

        SaveGameManager.isTutorialActive = false;

        if (overrideTargetAnimation != null)
        {
            if (_dotSequence != null)
            {
                // Kill(true) completes the sequence before killing it; the saved scale is then set
                // explicitly.
                _dotSequence.Kill(true);
                _dotSequence = null;
            }
            overrideTargetAnimation.localScale = _targetAnimationOriginalScale;
            Animator animator = overrideTargetAnimation.GetComponent<Animator>();
            if (animator != null)
            {
                animator.enabled = _targetAnimationOriginalAnimatorEnabled;
            }
        }
        
        if (targetInFront != null && _targetInFrontParent != null)
        {
            targetInFront.SetParent(_targetInFrontParent, worldPositionStays);
        }
        _targetInFrontParent = null;
        
        if (hideOnButtonClick && buttonHideSender != null)
        {
            buttonHideSender.onClick.RemoveListener(OnButtonHideSenderClick);
        }

        if (disableButtons.Count == _disableButtonsInteractable.Count)
        {
            for (int i = 0; i < disableButtons.Count; i++)
            {
                disableButtons[i].interactable = _disableButtonsInteractable[i];
            }
        }
        _disableButtonsInteractable.Clear();

        if (nextTutorialStep != null)
        {
            nextTutorialStep.gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Closes the step once the target's original parent, captured by the coroutine, has been
        // hidden.
        if (hideOnTargetParentHide && _targetInFrontParent != null && !_targetInFrontParent.gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
    }

    void OnButtonHideSenderClick()
    {
        gameObject.SetActive(false);
    }
}
