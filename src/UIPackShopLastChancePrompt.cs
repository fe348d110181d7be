/*
 * Shown when a last-chance pack is closed. "Interested" reopens the pack form, while "not
 * interested" removes the offer timer and saves (only when a pack is set), then closes.
 */
using UnityEngine;

public class UIPackShopLastChancePrompt : UIForm
{
    public UIPackShopInfo packShopInfo;
    public IAPData iap;

    public void OnInterestedButtonClicked()
    {
        PopForm();
        this.packShopInfo.PushForm();
    }

    public void OnNotInterestedButtonClicked()
    {
        if(iap != null)
        {
            iap.RemoveLimitedOfferTime();
            PlayerStats.instance.Save(false);
        }
        PopForm();
    }
}
