/*
 * Lists the available stages that can still award blueprints for one item, rebuilding the rows on
 * every enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBlueprintStageFinder : UIForm
{
    [HideInInspector]
    public PlayerItemData item;
    public ScrollRect scroll;
    public UIBlueprintStageFinderRow stageRowPrefab;

    void OnEnable()
    {
        UpdateInfo();
    }

    void UpdateInfo()
    {
        if (item != null)
        {
            scroll.content.DestroyChildren();

            // The false argument is passed through as is; each stage gets one row, built with the
            // item.
            List<StageData> stages = PlayerStats.instance.GetAvailableStagesContainingItemBlueprintReward(item, false);
            for (int i = 0; i < stages.Count; i++)
            {
                UIBlueprintStageFinderRow row = Instantiate<UIBlueprintStageFinderRow>(stageRowPrefab);
                row.SetInfo(stages[i], item);
                row.transform.SetParent(scroll.content, false);
            }

            StartCoroutine(InitializeScrollPosCoroutine());
        }
    }

    IEnumerator InitializeScrollPosCoroutine()
    {
        // The scroll is reset to the top (1 in ScrollRect terms) after a short delay rather than
        // at once.
        yield return new WaitForSeconds(0.1f);

        scroll.verticalNormalizedPosition = 1.0f;
    }
}
