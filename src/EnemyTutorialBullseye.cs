/*
 * Tutorial target that shows a crosshair ring sized to the player's fire range. The ring is tinted
 * green while the player is within that range and red otherwise. It reports FTUE events through
 * DeltaDNAManager the first time the player is in range and again on destruction. A static counter
 * numbers bullseyes by start order, and only counts 1 to 3 send events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class EnemyTutorialBullseye : Enemy
{
    /// <summary>
    /// Shared by all bullseyes and never reset here. It is read when an event fires, not stored at
    /// Start, so an earlier bullseye reports the latest count.
    /// </summary>
    static int _tutorialCount = 0;

    [Header("Tutorial bullseye")]
    public SpriteRenderer crosshairSR;
    public AudioClip audioClipCrosshair;

    float _fireRange;
    float _crosshairAlpha;
    bool _deltaDNASent;

    protected override void Start()
    {
        base.Start();
        _tutorialCount++;

        Mambo mambo = Mambo.GetPlayer();
        // A tenth of the equipped fire range is used both as the ring's world radius and as the
        // distance for the green tint.
        _fireRange = mambo.body.equippedStats.fireRange.value * 0.1f;
        _crosshairAlpha = crosshairSR.color.a;
        crosshairSR.transform.localPosition = targetOffset;
        // Local scale is reset first so that lossyScale below reflects only the parents' scaling.
        crosshairSR.transform.localScale = Vector3.one;

        // The sprite's half-width over the range gives the world scale needed, dividing by lossy
        // scale turns it into local scale, and 1.05 enlarges it slightly. Example: range 3,
        // half-width 0.5 and lossy scale 2 give a target of 3.15; the ring starts at 6.3 and
        // shrinks to the target in 0.3 s.
        float scalex = crosshairSR.transform.lossyScale.x;
        float radius = crosshairSR.sprite.bounds.extents.x;
        float size = _fireRange / radius;

        float enlage = 1.05f;
        float targetScale = enlage * (size / scalex);
        crosshairSR.transform.localScale = Vector3.one * targetScale * 2;
        crosshairSR.transform.DOScale(targetScale, .3f).SetEase(Ease.Linear);
        StartCoroutine(PlayAudioClipCrosshair());
    }

    void Update()
    {
        Mambo mambo = Mambo.GetPlayer();
        // Distance is measured from the crosshair's center, which is placed at targetOffset, not
        // from the object's root.
        float distance = (crosshairSR.transform.position - mambo.transform.position).magnitude;
        if (distance <= _fireRange)
        {
            crosshairSR.color = new Color(0, 1, 0, _crosshairAlpha);
            // Sends the in-range event only once for each bullseye.
            if (!_deltaDNASent)
            {
                switch (_tutorialCount)
                {
                    case 1:
                        DeltaDNAManager.SendFTUE("Tutorial_Shoot_Ratio_1");
                        break;
                    case 2:
                        DeltaDNAManager.SendFTUE("Tutorial_Shoot_Ratio_2");
                        break;
                    case 3:
                        DeltaDNAManager.SendFTUE("Tutorial_Shoot_Ratio_3");
                        break;
                }
                _deltaDNASent = true;
            }
        }
        else
        {
            crosshairSR.color = new Color(1, 0, 0, _crosshairAlpha);
        }
    }

    IEnumerator PlayAudioClipCrosshair()
    {
        // The crosshair sound plays a quarter second after Start.
        yield return new WaitForSeconds(0.25f);

        AudioManager.instance.gameSource.PlayOneShot(audioClipCrosshair);

        yield return null;
    }

    protected override void OnDestroyByHits()
    {
        switch (_tutorialCount)
        {
            case 1:
                DeltaDNAManager.SendFTUE("Tutorial_Shoot_Enemy_1");
                break;
            case 2:
                DeltaDNAManager.SendFTUE("Tutorial_Shoot_Enemy_2");
                break;
            case 3:
                DeltaDNAManager.SendFTUE("Tutorial_Shoot_Enemy_3");
                break;
        }

        base.OnDestroyByHits();

        EventManager.instance.onEnemyTutorialBullseyeDestroyed.Invoke();
    }
}
