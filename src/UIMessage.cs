/*
 * Entry in the scrolling message feed. Clicking it replaces all menus with menuRedirection, and
 * Home means no redirection.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessage : MonoBehaviour
{
    public Text textMessage;
    public Transform previewContainer;
    public MenuManager.Type menuRedirection = MenuManager.Type.Home;

    public void OnButtonClicked()
    {
        if (this.menuRedirection != MenuManager.Type.Home)
        {
            MenuManager.instance.ReplaceAll(this.menuRedirection);
        }
    }
}
