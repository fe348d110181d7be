/*
 * Base for chained tutorial steps. Each enabled step marks the tutorial as active, and NextStep
 * deactivates it and activates nextStep. Steps can start a slow motion that stops time completely
 * after three unscaled seconds and lasts until DisableSlowMotion.
 */
using UnityEngine;

public class TutorialStep : MonoBehaviour
{
    public TutorialStep nextStep;

    private bool _bulletTimeEnabled;
    private float _bulletTimeElapsed;

    protected virtual void OnEnable()
    {
        SaveGameManager.isTutorialActive = true;
    }

    protected virtual void OnDisable()
    {
        // NextStep disables this step before enabling the next, so the flag ends up true whenever
        // a next step exists.
        SaveGameManager.isTutorialActive = false;
    }

    protected void NextStep()
    {
        gameObject.SetActive(false);

        if (nextStep != null)
        {
            nextStep.gameObject.SetActive(true);
        }
    }

    private void Update()
    {
        if(_bulletTimeEnabled)
        {
            // Music volume is forced to full on every frame of slow motion.
            AudioManager.instance.musicSource.volume = 1f;

            _bulletTimeElapsed += Time.unscaledDeltaTime;

            // Unscaled time is used because the time scale is slowed. After 3 s, time stops
            // entirely.
            if(_bulletTimeElapsed >= 3f)
            {
                Time.timeScale = 0f;
            }
        }
    }

    protected void EnableSlowMotion()
    {
        _bulletTimeEnabled = true;
        _bulletTimeElapsed = 0f;

        // Bullet time is requested for a very long duration and ended explicitly by
        // DisableSlowMotion.
        GameManager.instance.EnableBulletTime(9999999f, false);

        AudioManager.instance.bulletTimeTutorialMixer.TransitionTo(0.1f);
    }

    protected void DisableSlowMotion()
    {
        GameManager.instance.StopBulletTime();

        _bulletTimeEnabled = false;
    }
}
