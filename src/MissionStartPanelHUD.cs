/*
 * Pre-mission panel for campaign stages. It fills in the stage icon, the region and stage names,
 * and the three mission rows with their completion state, and it decides whether starting should
 * run the tutorial. After half a second it shows the panel if wanted, with the entry sound, and
 * only then lets the start button work. A click starts either the tutorial or the game once and
 * then hides this object.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using UnityEngine.UI;

public class MissionStartPanelHUD : MonoBehaviour
{
    public Transform panel;
    public Image imageStageIcon;
    public Text textRegion;
    public Text textStage;
    public UIMissionRow missionRow1;
    public UIMissionRow missionRow2;
    public UIMissionRow missionRow3;

    public AudioClip audioClipEnter;
    public AudioClip audioClipExit;
    
    private bool _showTutorial;
    private bool _canStartGame;

    void Start()
    {
        bool showPanel = false;
        
        StageData stage = GameManager.instance.stage;
		if (stage.IsCampaign())
		{
            RegionData region = InventoryData.instance.GetRegionByOrder(stage.campaign.region);

			StageMission mainMission = stage.GetMainMission();
			imageStageIcon.sprite = mainMission.data.icon;
			textRegion.text = region.GetLongLocalizedName();
			textStage.text = stage.GetLocalizedName();

			// aqui saco si hay que activar el tutorial o no
			// si es el primero de l cola
            PlayerStats.StageCampaignProgress progress = stage.GetCampaignProgress();
            
			missionRow1.mission = stage.campaign.mission1;
			missionRow1.SetComplete(progress.mission1Completed);

			missionRow2.mission = stage.campaign.mission2;
			missionRow2.SetComplete(progress.mission2Completed);

			missionRow3.mission = stage.campaign.mission3;
            missionRow3.SetComplete(progress.mission3Completed);

			// The tutorial runs only while the stage's first mission is still uncompleted.
			_showTutorial = stage.tutorial != null && !progress.mission1Completed;

			// The panel is skipped only for the first stage of region 1 while its first mission is
			// incomplete. Non-campaign stages never show it.
			if (stage.campaign.region != 1 || stage.campaign.order != 1 || progress.mission1Completed)
			{
				showPanel = true;
			}
		}

        panel.gameObject.SetActive(false);

        StartCoroutine(EnableGameStarterCoroutine(showPanel));
    }

    IEnumerator EnableGameStarterCoroutine(bool showPanel)
    {
        yield return new WaitForSeconds(0.5f);

        if (showPanel)
        {
            AudioManager.instance.guiSource.PlayOneShot(audioClipEnter);

            panel.gameObject.SetActive(true);
        }

        // Clicks are ignored until this point, even when no panel is shown.
        _canStartGame = true;
        
        yield return null;
    }

    public void OnMissionStartButtonClick()
    {
        if (_canStartGame)
        {
            DeltaDNAManager.SendMissionStartedEvent();

            if (_showTutorial)
            {
                GameManager.instance.StartTutorial();
                AudioManager.instance.guiSource.PlayOneShot(audioClipExit);
            }
            else
            {
                GameManager.instance.StartGame();
            }
            
            gameObject.SetActive(false);
            
            // Cleared so that a second click cannot start the game again.
            _canStartGame = false;
        }
    }
}
