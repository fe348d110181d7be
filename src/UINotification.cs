/*
 * Badge that shows either the "new" image or the "upgrade" image, as isUpgrade says. It refreshes
 * when the flag is set and on enable; imageGlow is not changed here.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINotification : MonoBehaviour
{
    public Image imageGlow;
    public Image imageNew;
    public Image imageUpgrade;

    private bool _isUpgrade;

    public bool isUpgrade
    {
        get
        {
            return this._isUpgrade;
        }

        set
        {
            this._isUpgrade = value;
            UpdateInfo();
        }
    }

    void OnEnable()
    {
        UpdateInfo();
    }

    void UpdateInfo()
    {
        this.imageNew.gameObject.SetActive(!this._isUpgrade);
        this.imageUpgrade.gameObject.SetActive(this._isUpgrade);
    }
}
