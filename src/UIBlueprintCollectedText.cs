using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Blueprints collected for an item against those its next upgrade or unlock needs, e.g. "3/10",
/// coloured as complete once there are enough.
/// </summary>
public class UIBlueprintCollectedText : MonoBehaviour
{
    public Text text;
    public Color completeColor = Color.green;
    public Color uncompleteColor = Color.white;

    private PlayerItemData _item;

    public PlayerItemData item
    {
        get { return _item; }
        set
        {
            _item = value;
            UpdateText();
        }
    }

    void OnEnable()
    {
        UpdateText();
    }

    private void UpdateText()
    {
        if (_item != null)
        {
            PlayerStats.PlayerItemProgress progress = _item.GetProgress();
            int required = progress.GetUpgradeBlueprintsRequired();
            text.text = progress.blueprintsCollected + "/" + required;
            text.color = progress.blueprintsCollected >= required ? completeColor : uncompleteColor;
        }
    }
}
