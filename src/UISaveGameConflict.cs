/*
 * Shows a local and a remote save summary so the player can choose one, and passes that choice to
 * SaveGameManager. SetData fills each side from a level, money and gold value. Either button hides
 * the panel after reporting the choice.
 */
using UnityEngine;
using UnityEngine.UI;

using SmartLocalization;

public class UISaveGameConflict : MonoBehaviour
{
    public Image imageLocalLevel;
    public Text textLocalLevel;
    public Text textLocalMoney;
    public Text textLocalGold;

    public Image imageRemoteLevel;
    public Text textRemoteLevel;
    public Text textRemoteMoney;
    public Text textRemoteGold;

    public void SetData(int localLevel, int localMoney, int localGold, int remoteLevel, int remoteMoney, int remoteGold)
    {
        // Each level is turned into a rank entry that supplies the icon. The label is the
        // localized RangeLevel text followed by a space and the level, such as that text plus "
        // 12".
        var localRange = InventoryData.instance.GetRangeByLevel(localLevel);
        var remoteRange = InventoryData.instance.GetRangeByLevel(remoteLevel);

        if (localRange != null)
        {
            this.imageLocalLevel.sprite = localRange.icon;
            this.textLocalLevel.text = string.Format("{0} {1}", LanguageManager.Instance.GetTextValue("RangeLevel"), localLevel);
        }
        else
        {
            // When no rank matches the level, the label is blanked but the icon keeps whatever
            // sprite it had.
            this.textLocalLevel.text = string.Empty;

        }

        if (remoteRange != null)
        {
            this.imageRemoteLevel.sprite = remoteRange.icon;
            this.textRemoteLevel.text = string.Format("{0} {1}", LanguageManager.Instance.GetTextValue("RangeLevel"), remoteLevel);
        }
        else
        {
            this.textRemoteLevel.text = string.Empty;
        }

        this.textLocalMoney.text = localMoney.ToString();
        this.textLocalGold.text = localGold.ToString();

        this.textRemoteMoney.text = remoteMoney.ToString();
        this.textRemoteGold.text = remoteGold.ToString();
    }

    public void OnLocalButtonClicked()
    { 
        SaveGameManager.instance.UserSelectedLoadFromLocal();
        gameObject.SetActive(false);
    }

    public void OnRemoteButtonClicked()
    { 
        SaveGameManager.instance.UserSelectedLoadFromRemote();
        gameObject.SetActive(false);
    }
}
