/*
 * UIForm subclass that adds only header and description text fields.
 */
using UnityEngine.UI;

public class UIPrompt : UIForm
{
    public Text textHeader;
    public Text textDescription;
}
