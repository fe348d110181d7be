/*
 * Shows how many mission stars the player has earned in a region against a maximum of three per
 * stage, recounting whenever the component starts or is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRegionStarsText : MonoBehaviour
{
    public RegionData data;

    public Text textNumStars;

    void Start()
    {
        UpdateInfo();
    }

    void OnEnable()
    {
        UpdateInfo();
    }

    void UpdateInfo()
    {
        // With no region assigned the text is left unchanged.
        if (data != null)
        {
            var stages = data.stages;

            int starsConsegided = 0;

            // Each completed mission of a stage adds one star, and a stage with no progress record
            // adds none. Two stages, one with missions 1 and 3 done, give 2/6.
            for (int i = 0; i < stages.Count; i++)
            {
                var stage = stages[i];
                PlayerStats.StageCampaignProgress sProgress = stage.GetCampaignProgress();

                if (sProgress != null)
                {
                    starsConsegided = sProgress.mission1Completed ? starsConsegided + 1 : starsConsegided;
                    starsConsegided = sProgress.mission2Completed ? starsConsegided + 1 : starsConsegided;
                    starsConsegided = sProgress.mission3Completed ? starsConsegided + 1 : starsConsegided;
                }
            }

            textNumStars.text = starsConsegided.ToString() + "/" + (stages.Count * 3).ToString();
        }
    }
}
