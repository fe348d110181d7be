/*
 * Plays the UI sound chosen by soundType through the shared AudioManager GUI source when clicked;
 * a click on a non-interactable Button stays silent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISoundClick : MonoBehaviour,  IPointerClickHandler
{
	public enum Type
	{
		ButtonNext		= 10,
		ButtonBack		= 20,
		ButtonScroll	= 30,
		ButtonBuy		= 40,
		ButtonOk		= 50,
		ButtonOpen		= 60,
		ButtonClose		= 70
	}


	public Type soundType = Type.ButtonNext;

	private Button _button = null;


	void Start()
	{
		_button = GetComponent<Button>();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// _button stays null when the object has no Button, and then every click plays.
		if (_button != null && !_button.IsInteractable())
		{
			return;
		}

		PlaySound();
	}

	public void PlaySound()
	{
		AudioManager audioManager = AudioManager.instance;
		AudioClip clip = null;

		// Each enum value maps to one AudioManager clip; a value outside the enum or an unassigned
		// clip plays nothing.
		switch (soundType)
		{
		case Type.ButtonNext:	clip = audioManager.audioClipUIButtonNext;		break;
		case Type.ButtonBack:	clip = audioManager.audioClipUIButtonBack;		break;
		case Type.ButtonScroll:	clip = audioManager.audioClipUIButtonScroll;	break;
		case Type.ButtonBuy:	clip = audioManager.audioClipUIButtonBuy;		break;
		case Type.ButtonOk:		clip = audioManager.audioClipUIButtonOk;		break;
		case Type.ButtonOpen:	clip = audioManager.audioClipUIButtonOpen;		break;
		case Type.ButtonClose:	clip = audioManager.audioClipUIButtonClose;		break;
		}

		if (clip != null)
		{
			audioManager.guiSource.PlayOneShot(clip);
		}
	}

}
