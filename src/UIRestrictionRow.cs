/*
 * Displays one equipment restriction as a row with an icon, a description and a tick or cross
 * showing whether it is met. The owner assigns restriction before Start fills in the text, then
 * calls one of the check methods, which also return the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRestrictionRow : MonoBehaviour
{
    [HideInInspector]
    public RestrictionData restriction;

    public Image rowIcon;
    public Image tickIcon;
    public Image crossIcon;
    public Text rowDescription;

    public CanvasAnimation metBlinkAnimation;
    public CanvasGroup metCanvasGroup;

    void Start()
    {
        UpdateInfo();
    }

    void UpdateInfo()
    {
        if(restriction != null)
        {
            rowDescription.text = restriction.GetLocalizedDescription();
            rowIcon.sprite = restriction.icon;
        }
    }

    public bool CheckRestricionMeetingsWithPlayerEquipment()
    {
        // Each check first stops any blink and restores full opacity, so a row flagged by an
        // earlier check returns to its plain state.
        metBlinkAnimation.enabled = false;
        metCanvasGroup.alpha = 1.0f;

        if (restriction != null)
        {
            bool met = restriction.IsPlayerEquipmentMeetingTheRestriction();
            tickIcon.gameObject.SetActive(met);
            crossIcon.gameObject.SetActive(!met);
            return met;
        }

        // With no restriction the row counts as met, and its tick and cross are left as they were.
        return true;
    }

    public bool CheckRestricionMeetingsWithEquipment(System.Collections.Generic.List<PlayerItemData> equipment, bool compareWithPlayerEquipment = false)
    {
        metBlinkAnimation.enabled = false;
        metCanvasGroup.alpha = 1.0f;

        if (restriction != null)
        {
            bool met = restriction.IsEquipmentMeetingTheRestriction(equipment);
            tickIcon.gameObject.SetActive(met);
            crossIcon.gameObject.SetActive(!met);

            // The row blinks only when the given equipment and the player's current equipment give
            // different results, for example when a candidate set meets the restriction and the
            // current one does not.
            if (compareWithPlayerEquipment)
            {
                bool metWithPlayerEquipment = restriction.IsPlayerEquipmentMeetingTheRestriction();

                if (met != metWithPlayerEquipment)
                {
                    metBlinkAnimation.enabled = true;
                }
            }

            return met;
        }

        return true;
    }
}
