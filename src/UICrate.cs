/*
 * Crate graphic. A click disables its button, triggers the open animation and raises the start
 * event. The other public methods play the shake or open clip or raise the flash and finish
 * events. On finish the crate hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICrate : MonoBehaviour
{
    public Animator animator;
    public Button button;

    public AudioClip audioClipShake;
    public AudioClip audioClipOpen;

    public void PlayAudioClipShake()
    {
        AudioManager.instance.guiSource.PlayOneShot(audioClipShake);
    }

    public void PlayAudioClipOpen()
    {
        AudioManager.instance.guiSource.PlayOneShot(audioClipOpen);
    }

    public void OnClick()
    {
        button.enabled = false;
        animator.SetTrigger("open");

        EventManager.instance.onCrateAnimationStart.Invoke();
    }

    public void OnFlash()
    {
        EventManager.instance.onCrateAnimationFlash.Invoke();
    }

    public void OnFinish()
    {
        EventManager.instance.onCrateAnimationFinish.Invoke();
        gameObject.SetActive(false);
    }
}
