/*
 * Message entry with an added Image, filled by the sprite overloads of UIMessagesScroll.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessageImage : UIMessage
{
    public Image image;
}
