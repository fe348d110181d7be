/*
 * Lock overlay that stays visible only while the player's level is below unlockLevel, and labels
 * the level required. Setting unlockLevel refreshes at once. OnEnable refreshes only after Start
 * has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILockedByLevel : MonoBehaviour
{
    public Text unlockText;

    private bool _initialized;
    private int _unlockLevel = 1;

    public int unlockLevel
    {
        get
        {
            return this._unlockLevel;
        }

        set
        {
            this._unlockLevel = value;
            UpdateInfo();
        }
    }

    void Start()
    {
        this._initialized = true;
        UpdateInfo();
    }

    void OnEnable()
    {
        if (this._initialized) UpdateInfo();
    }

    void UpdateInfo()
    {
        // Once the player reaches the level, the overlay deactivates itself.
        this.gameObject.SetActive(PlayerStats.instance.level < this.unlockLevel);
        this.unlockText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("RangeLevel") + " " + this.unlockLevel;
    }
}
