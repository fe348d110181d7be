using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Pop-up beside a blueprint icon telling which item the blueprint is for and how many more the
/// item needs. One lives in the scene; ShowItemBlueprintHelp reaches it from anywhere.
/// </summary>
public class UIItemBlueprintHelp : MonoBehaviour
{
    private static UIItemBlueprintHelp _instance = null;

    public RectTransform panel;
    public UIBlueprint uiBlueprint;
    public Text textItemName;
    public Text textBlueprintsLeft;

    void Awake()
    {
        _instance = this;
        panel.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public static void ShowItemBlueprintHelp(Blueprint blueprint, RectTransform anchor)
    {
        if (_instance != null)
        {
            _instance.Show(blueprint, anchor);
        }
    }

    private void Show(Blueprint blueprint, RectTransform anchor)
    {
        PlayerItemData item = blueprint.playerItem;
        PlayerStats.PlayerItemProgress progress = item.GetProgress();

        uiBlueprint.blueprint = blueprint;
        textItemName.text = item.GetLocalizedNameTaggedWithRarityColor();

        // Same count as the upgrade panel: zero or less means nothing is missing and hides it.
        int blueprintsLeft = progress.GetUpgradeBlueprintsRequired() - progress.blueprintsCollected;
        textBlueprintsLeft.gameObject.SetActive(blueprintsLeft > 0 && progress.level < item.maxLevel);
        string localizedKey = progress.locked ? "BlueprintsLeftToUnlock" : "BlueprintsLeftToUpgrade";
        textBlueprintsLeft.text = string.Format(LanguageManager.Instance.GetTextValue(localizedKey), blueprintsLeft);

        panel.position = anchor.position;
        panel.gameObject.SetActive(true);
    }
}
