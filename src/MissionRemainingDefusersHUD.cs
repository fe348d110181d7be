/*
 * Counter that shows collected defusers against the mission target, polled each frame. On every
 * change it updates the text and plays the change animation. It lights the glow once the target is
 * met and posts a message when the count equals the target exactly.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class MissionRemainingDefusersHUD : MonoBehaviour
{
    public Text textRemainingDefusers;
    public CanvasAnimation valueChangedAnimation;
    public Transform completedGlow;
    
    public Sprite spriteMessageDefuser;

    private int _targetNumDefusers;
    private int _lastNumDefusers;

    void Start()
    {
        // The target is read only here, so later changes to it are not shown.
        _targetNumDefusers = GameManager.instance.targetDefusers;
        textRemainingDefusers.text = string.Format("0/{0}", _targetNumDefusers);
        completedGlow.gameObject.SetActive(false);
    }

    void Update()
    {
        int numDefusers = GameManager.instance.defusers;

        if (_lastNumDefusers != numDefusers)
        {
            textRemainingDefusers.text = string.Format("{0}/{1}", numDefusers, _targetNumDefusers);
            _lastNumDefusers = numDefusers;
            valueChangedAnimation.Starting();
            completedGlow.gameObject.SetActive(numDefusers >= _targetNumDefusers);

            if (numDefusers == _targetNumDefusers)
            {
                CanvasHUD.GetHUD().messageEntry.Show(LanguageManager.Instance.GetTextValue("MissionCompleteStageWithDefusersCompleted"), spriteMessageDefuser);
            }
        }
    }
}
