/*
 * Menu canvas start-up: shows pending rewards after a one-second delay, sizes the armory scroll
 * pool to the weapon count, applies player prefs and starts the menu music.
 */
using System.Collections;
using UnityEngine;

public class UICanvasMenu : MonoBehaviour
{
    public UIPendingRewards pendingRewards;
    public UIItemsScroll armoryItemsScroll;

    void Start()
    {
        StartCoroutine(ShowPendingRewards());

        armoryItemsScroll.scrollPool.ResizeScrollItemsPool(InventoryData.instance.weapons.Count);

        PlayerPrefsHelper.UsePrefs();

        AudioManager.PlayMusic(AudioManager.instance.audioClipUIMusic, true);

    }

    IEnumerator ShowPendingRewards()
    {
        yield return new WaitForSeconds(1);

        pendingRewards.gameObject.SetActive(true);

        yield return null;
    }
}
