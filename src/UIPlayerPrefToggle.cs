/*
 * Binds a UI Toggle to a boolean player preference, optionally inverted. Awake copies the
 * preference into the toggle; while the toggle is enabled, each change is written back, applied
 * through UsePrefs, and plays the UI confirm sound.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class UIPlayerPrefToggle : MonoBehaviour
{
    public PlayerPrefsHelper.PrefType pref;
    public bool toggleOppositeValue;
    
    protected Toggle _toggle;
    
    protected virtual void Awake()
    {
        bool boolPref = PlayerPrefsHelper.GetBool(pref);
        _toggle = GetComponent<Toggle>();
        // Set in Awake before OnEnable adds the listener, so this initial load neither writes the
        // preference nor plays a sound.
        _toggle.isOn = toggleOppositeValue ? !boolPref : boolPref;
    }

    private void OnEnable()
    {
        _toggle.onValueChanged.AddListener(OnValueChanged);        
    }

    private void OnDisable()
    {
        _toggle.onValueChanged.RemoveListener(OnValueChanged);        
    }

    public virtual void OnValueChanged(bool value)
    {
        // The inversion applies both ways: with toggleOppositeValue, a stored true shows the
        // toggle off, and switching it on stores false.
        PlayerPrefsHelper.SetBool(pref, toggleOppositeValue ? !value : value);
        PlayerPrefsHelper.UsePrefs();
        AudioManager.instance.guiSource.PlayOneShot(AudioManager.instance.audioClipUIButtonOk);
    }
}
