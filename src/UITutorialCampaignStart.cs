using UnityEngine;

public class UITutorialCampaignStart : MonoBehaviour
{
    void Start()
    {
        //This tutorial only work once, after stating campaign it should reset
        UICampaign.welcomeRegion = null;
        UICampaign.welcomeStage = null;
    }
}
