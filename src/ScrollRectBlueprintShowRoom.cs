using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Showcase scroll of the items a crate can hold: one blueprint card per item, rebuilt from the
/// start on each reset.
/// </summary>
public class ScrollRectBlueprintShowRoom : MonoBehaviour
{
    public ScrollRect scroll;
    public UIBlueprint blueprintPrefab;

    public void ResetItems(List<PlayerItemData> items)
    {
        scroll.content.DestroyChildren();

        for (int i = 0; i < items.Count; i++)
        {
            UIBlueprint uiBlueprint = Instantiate(blueprintPrefab);
            uiBlueprint.blueprint = Blueprint.CreatePlayerItemBlueprint(items[i], 1);
            uiBlueprint.transform.SetParent(scroll.content, false);
        }

        scroll.horizontalNormalizedPosition = 0.0f;
    }
}
