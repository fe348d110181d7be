/*
 * On Start, it sets the title to the region's key name and adds one stage button for each entry in
 * the region's stage list, in list order.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRegion : MonoBehaviour
{
    public RegionData region;

    public RectTransform regionContent;
    public Text regionText;
    public Image regionIcon;
    public Transform stageButtonContainer;
    public Transform stageButtonPrefab;

    private void Start()
    {
        regionText.text = region.keyName;
    
        for (int i = 0; i < region.stages.Count; ++i)
        { 
            StageData stage = region.stages[i];
            UIStageButton button = Instantiate(stageButtonPrefab).GetComponent<UIStageButton>();
            button.stage = stage;
            // worldPositionStays is false, so each button keeps the prefab's local position and
            // scale under the container.
            button.transform.SetParent(stageButtonContainer, false);
        }
    }
}
