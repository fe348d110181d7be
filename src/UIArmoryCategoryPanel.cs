/*
 * Switches which parts of the armory category panel are visible: the category list or the info
 * view, and the full-body or grenade preview. ShowCategoryList also resets to the full preview and
 * refreshes its equipment. The info and preview calls are separate, so UIArmory calls
 * ShowCategoryInfo and then one preview method.
 */
using UnityEngine;

public class UIArmoryCategoryPanel : MonoBehaviour
{
    public Transform fullPreview;
    public Transform grenadePreview;
    public Transform categorySelectionRoot;
    public Transform categoryInfoRoot;

    public void ShowFullPreview()
    {
        fullPreview.gameObject.SetActive(true);
        grenadePreview.gameObject.SetActive(false);
    }

    public void ShowGrenadePreview()
    {
        fullPreview.gameObject.SetActive(false);
        grenadePreview.gameObject.SetActive(true);
    }

    public void ShowCategoryList()
    {
        categoryInfoRoot.gameObject.SetActive(false);
        categorySelectionRoot.gameObject.SetActive(true);

        fullPreview.gameObject.SetActive(true);
        grenadePreview.gameObject.SetActive(false);
        // Passing true includes inactive children in the search, so the preview is found even
        // while its object is disabled.
        fullPreview.GetComponentInChildren<UIPreview>(true).UpdateAllEquipmentSet();
    }

    public void ShowCategoryInfo()
    {
        categoryInfoRoot.gameObject.SetActive(true);
        categorySelectionRoot.gameObject.SetActive(false);
    }
}
