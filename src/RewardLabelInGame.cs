/*
 * Floating "+value" reward label that rises 40 units over 0.8 seconds, then fades its icon and
 * text over 0.6 seconds and destroys itself.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class RewardLabelInGame : MonoBehaviour
{
	public Image icon;
	public Text textValue;
	public int value = 1;

	//---
	
	private void Start()
	{
		textValue.text = "+" + value.ToString();

		transform.DOMoveY(transform.position.y + 40, 0.8f).OnComplete(Fade);
	}

	private void Fade()
	{
		icon.DOFade(0, 0.6f);
		textValue.DOFade(0, 0.6f).OnComplete(DidEnd);
	}

	private void DidEnd()
	{
		Destroy(gameObject);
	}
}
