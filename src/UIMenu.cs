/*
 * Base menu whose Show and Hide only toggle the game object; subclasses can override them to use
 * the menu type and the pop flag.
 */
using UnityEngine;

public class UIMenu : MonoBehaviour
{
    public virtual void Show(MenuManager.Type type, bool comesFromPopMenu)
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
