/*
 * Play button for a stage. A click runs checks in order: equipment restrictions, then weapon DPS,
 * then energy. The outcome is a warning event, the energy panel, or an energy spend. The spend
 * call gets this object as its ICurrencySpender, and DidSpend(true) locks input, shows the effect
 * and, after a 1.5 second wait, raises onStagePlayBought, which UICampaign turns into a load of
 * the Game scene. The price is rebuilt from energyQuantity on each enable, so changes to that
 * field apply on the next enable.
 */
using SmartLocalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIButtonPlay : MonoBehaviour, ICurrencySpender
{
    public UIFormButton button;
    public UIEnergyPanel energyPanel;
    public Transform touchBlocker;
    public Transform effect;

    // Stage
    public StageData stage;
    public bool showDpsPanel;
    public bool showRestrictionsPanel;
    public int energyQuantity = 1;

    private CurrencyPrice _price;

    void OnEnable()
    {
        // Built on every enable rather than once, so the shown price always matches the current
        // energyQuantity.
        _price = new CurrencyPrice(CurrencyData.Type.Energy, energyQuantity);
         
        // Set price
        button.SetPrice(_price);
    }

    public void OnClick()
    {
        // Get DPSDifficulty from stage
        WeaponData weapon = (WeaponData)PlayerStats.instance.equippedWeapon.item;
        int dps = weapon.GetCurrentDPS();
        StageData.DPSDifficulty dpsDifficulty = stage.GetDPSDifficulty(dps);

        // Only the first failing check shows its warning. Energy is spent only when both warning
        // checks are off or pass.
        if (showRestrictionsPanel && stage.IsSpecialEvent() && !stage.specialEvent.specialEvent.IsPlayerEquipmentMeetingTheRestrictions())
        {
            // Show restrictions warning
            AudioManager.instance.guiSource.PlayOneShot(AudioManager.instance.audioClipUIButtonOpen);
            EventManager.instance.onStagePlayNotMetRestrictions.Invoke(stage);
        }
        else if (showDpsPanel && dpsDifficulty.type > StageData.DPSDifficultyType.Normal)
        {
            // Show dps warning
            AudioManager.instance.guiSource.PlayOneShot(AudioManager.instance.audioClipUIButtonOpen);
            EventManager.instance.onStagePlayNotEnoughDPS.Invoke(stage);
        }
        else if (CurrencyManager.instance.IsEnoughCurrencyAvailable(_price.currency, _price.quantity))
        {
            // The result arrives through DidSpend; nothing further happens here on success.
            CurrencyManager.instance.SpendCurrency(this, _price.currency, _price.quantity);
            PlayerStats.instance.Save(false);
        }
        else
        {
            // Not enough energy: open the energy panel instead of spending.
            energyPanel.PushForm();
            AudioManager.instance.guiSource.PlayOneShot(AudioManager.instance.audioClipUIButtonOpen);
        }
    }

    /// <summary>
    /// Runs only after a successful spend. First-region campaign stages also send an FTUE
    /// level-enter event carrying the stage's order.
    /// </summary>
    System.Collections.IEnumerator PlayStage()
    {
        // FTUE
        if (stage.IsCampaign() && stage.campaign.region == 1)
            DeltaDNAManager.SendFTUELevelEnter(stage.campaign.order);

        // The touch blocker and effect stay up during this 1.5 second wait, before the bought
        // event is raised.
        yield return new WaitForSeconds(1.5f);

        // Play!
        EventManager.instance.onStagePlayBought.Invoke(stage);

        yield return null;
    }

    public void DidSpend(bool success)
    {
        // A failed spend changes nothing, so the button stays usable.
        if (success)
        {
            AudioManager.instance.guiSource.PlayOneShot(AudioManager.instance.audioClipUIButtonPlay);
            touchBlocker.gameObject.SetActive(true);
            effect.gameObject.SetActive(true);
            StartCoroutine(PlayStage());
        }
    }
}
