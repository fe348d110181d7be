/*
 * Shows an item's blueprint progress toward its next upgrade as a slider and a collected/required
 * label, switching between complete and incomplete visuals. It refreshes on item assignment and on
 * enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradeSlider : MonoBehaviour
{
    private PlayerItemData _item;
    public Slider slider;
    public Text text;
    public Transform completeArea;
    public RectTransform completeFill;
    public Transform uncompleteArea;
    public RectTransform uncompleteFill;

    public PlayerItemData item
    {
        get { return _item; }
        set
        {
            _item = value;
            UpdateSlider();
        }
    }

    private void OnEnable()
    {
        UpdateSlider();
    }

    private void UpdateSlider()
    {
        if (_item != null)
        {
            PlayerStats.PlayerItemProgress progress = _item.GetProgress();
            int total = progress.GetUpgradeBlueprintsRequired();
            bool isComplete = progress.blueprintsCollected >= total;
            completeArea.gameObject.SetActive(isComplete);
            uncompleteArea.gameObject.SetActive(!isComplete);
            // The slider fills whichever rect belongs to the active area.
            slider.fillRect = isComplete ? completeFill : uncompleteFill;
            text.text = progress.blueprintsCollected + "/" + total;
            // Max with 1 avoids dividing by zero; for example, 3 of 10 gives 0.3.
            slider.value = Mathf.Clamp01((float)progress.blueprintsCollected / (float)Mathf.Max(total, 1));
        }
    }
}
