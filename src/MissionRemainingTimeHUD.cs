/*
 * Countdown label that shows the mission time rounded up to whole seconds, polled each frame. It
 * animates when time is added and ticks once per second below ten seconds, playing an alarm at
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionRemainingTimeHUD : MonoBehaviour
{
    public Text textRemainingTime;
    public CanvasAnimation lastSecondsAnimation;
    public CanvasAnimation incrementAnimation;

    public AudioClip audioClipTick;
    public AudioClip audioClipAlarm;

    private int _lastRemainingTime;

    void Start()
    {
        _lastRemainingTime = Mathf.CeilToInt(GameManager.instance.missionRemainingTime);
        textRemainingTime.text = _lastRemainingTime.ToString();
    }

    void Update()
    {
        int remainingTime = Mathf.CeilToInt(GameManager.instance.missionRemainingTime);

        // si le has metido tiempo por un poder
        if (remainingTime > _lastRemainingTime)
        {
            incrementAnimation.Starting();
        }
        else if (remainingTime < 10)
        {
            if (remainingTime != _lastRemainingTime)
            {
                lastSecondsAnimation.Starting();
                
                if (remainingTime == 0)
                {
                    AudioManager.instance.gameSource.PlayOneShot(audioClipAlarm);
                }
                else
                {
                    AudioManager.instance.gameSource.PlayOneShot(audioClipTick);
                }
            }
        }
        
        textRemainingTime.text = remainingTime.ToString();
        _lastRemainingTime = remainingTime;
    }
}
