/*
 * Polls the game's combo counter each frame. When the counter changes to a value of 2 or more, it
 * refreshes the combo and damage labels with localized suffixes and replays the fade animation.
 */
using UnityEngine;
using SmartLocalization;
using DG.Tweening;
using UnityEngine.UI;

public class ComboHUD : MonoBehaviour
{
	public Text comboText;
	public Text damageText;
    public Image damageImage;
    public AudioSource audioSource;
	public CanvasAnimation fadeAnimation;

	private int _lastCombo;
    private Sequence _sequence;

	void Start()
	{
		transform.localScale = Vector3.zero;
	}

	void Update()
	{
		int combo = GameManager.instance.combo;
		// A combo below 2 never shows, and each combo value triggers the popup only once per combo.
		if (_lastCombo != combo && combo >= 2)
		{
            // The count is wrapped in rich text so that the localized word after it renders at
            // size 50.
            comboText.text = string.Format("{0}<size=50> {1}</size>", GameManager.instance.combo, LanguageManager.Instance.GetTextValue("HUDCombo"));
            damageText.text = string.Format("{0} {1}", GameManager.instance.comboDamage, LanguageManager.Instance.GetTextValue("HUDComboDamage"));
            fadeAnimation.Play();
		}
		_lastCombo = combo;
	}
}
