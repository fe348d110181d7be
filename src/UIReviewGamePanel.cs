/*
 * A review prompt whose button opens this app's page in the Android market, then records and saves
 * that the game was reviewed, and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIReviewGamePanel : UIForm
{
    public void OnReviewButtonClicked()
    {
        DeltaDNAManager.SendUseGUIEvent("votar_tienda");
        Application.OpenURL("market://details?id=" + Application.identifier);

        PlayerStats.instance.gameReviewed = true;
        PlayerStats.instance.Save(false);

        PopForm();
    }
}
