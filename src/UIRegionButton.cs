/*
 * Fills a region card on Start. With data, it shows the preview, the localized number and name,
 * and the stars. It locks and dims the card when the region is locked or waits for its unlock
 * animation, and plays a pending unlock once, after a delay. Without data, it shows a coming-soon
 * card that cannot be clicked. A click raises onRegionSelected with the data.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIRegionButton : MonoBehaviour
{
    public RegionData data;
    public Transform previewContainer;
    public Transform comingSoonPrefab;
    public Text textRegionNumber;
    public Text textRegionName;
    public UIRegionStarsText regionStarsText;
    public Transform footer;
    public CanvasGroup canvasGroup;
    public Button button;
    public Transform unlockAnimation;
    public Transform lockedRoot;
    public Text textLocked;

    private void Start()
    {
        if (data != null)
        {
            Transform regionPreview = Instantiate(data.preview);
            regionPreview.SetParent(previewContainer, false);
            textRegionNumber.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Region") + " " + data.order;
            textRegionName.text = data.GetLocalizedName();
            regionStarsText.data = data;
            
            // A region waiting for its animation starts out locked and dimmed even when it is
            // already unlocked, so Unlock can enable it.
            bool mustPlayUnlockAnim = PlayerStats.instance.pendingUnlockRegion == data.order;
            
            if (PlayerStats.instance.IsCampaignRegionLocked(data.order) || mustPlayUnlockAnim)
            {
                button.interactable = false;
                footer.gameObject.SetActive(false);
                canvasGroup.alpha = 0.25f;
                lockedRoot.gameObject.SetActive(true);
                // The message is formatted with the previous region's order, for example 2 for
                // region 3. It is hidden when that previous region is locked too.
                textLocked.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("RegionLocked"), data.order - 1);
                if (PlayerStats.instance.IsCampaignRegionLocked(data.order - 1))
                {
                    textLocked.gameObject.SetActive(false);
                }
            }
            else
            {
                lockedRoot.gameObject.SetActive(false);
            }

            if (mustPlayUnlockAnim)
            {
                // Reset to -1 and saved before the animation starts, so it plays only once.
                PlayerStats.instance.pendingUnlockRegion = -1;
                PlayerStats.instance.Save(false);
                StartCoroutine(Unlock());
            }
        }
        else
        {
            Transform comingSoon = Instantiate(comingSoonPrefab);
            comingSoon.SetParent(previewContainer, false);

            button.interactable = false;
            footer.gameObject.SetActive(false);
            canvasGroup.alpha = 0.25f;
            lockedRoot.gameObject.SetActive(true);
            textLocked.gameObject.SetActive(true);
            textLocked.text = SmartLocalization.LanguageManager.Instance.GetTextValue("RegionComingSoon");
        }
    }

    private IEnumerator Unlock()
    {
        // Waits one second, then shows the unlock animation object and makes the button clickable.
        yield return new WaitForSeconds(1f);
        unlockAnimation.gameObject.SetActive(true);
        button.interactable = true;
    }


    /// <summary>
    /// Coming-soon cards have null data, but their button is made non-interactable in Start.
    /// </summary>
    public void OnClick()
    {
        EventManager.instance.onRegionSelected.Invoke(data);
    }
}
