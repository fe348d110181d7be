/*
 * Shows save-sync status. Every enable resets the display to the spinner alone, and ShowOkAndHide
 * or ShowErrorAndHide replace the spinner with the matching result mark; neither method
 * deactivates this object.
 */
using UnityEngine;

public class UISaveGameSync : MonoBehaviour
{
    public Transform ok;
    public Transform error;
    public Transform spinner;

    void OnEnable()
    {
        ok.gameObject.SetActive(false);
        error.gameObject.SetActive(false);
        spinner.gameObject.SetActive(true);
    }

    public void ShowOkAndHide()
    {
        ok.gameObject.SetActive(true);
        spinner.gameObject.SetActive(false);
    }

    public void ShowErrorAndHide()
    {
        error.gameObject.SetActive(true);
        spinner.gameObject.SetActive(false);
    }
}
