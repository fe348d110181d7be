/*
 * While enabled, makes every category button under categoriesRoot non-interactable except those of
 * the Weapon type; disabling sets those buttons back to interactable. Only direct children that
 * carry a UIArmoryCategoryButton are touched.
 */
using UnityEngine;

public class UITutorialWeaponUpgradeSelectWeaponCategory : MonoBehaviour
{
    public UITutorial   tutorial;

    public Transform categoriesRoot;   

    void OnEnable()
    {
        EnableButtons(false);
    }

    void OnDisable()
    {
        EnableButtons(true);
    }

    void EnableButtons(bool enable)
    {
        for (int i = 0; i < categoriesRoot.childCount; i++)
        {
            var child = categoriesRoot.GetChild(i);
            var button = child.GetComponent<UIArmoryCategoryButton>();
            if (button != null)
            {
                if (button.itemType != PlayerItemData.Type.Weapon)
                {
                    button.button.interactable = enable;
                }
            }
        }
    }
}
