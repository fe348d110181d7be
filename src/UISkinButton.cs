/*
 * Swatch button for one item skin. It paints itself from the skin's box material and colour and
 * broadcasts its skin when clicked. Every enabled swatch then outlines itself yellow if the
 * broadcast skin is its own, black otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkinButton : MonoBehaviour
{
	public Image colorImage = null;
	public Outline outline = null;

	private PlayerItemData.PlayerItemSkin _skin = null;


	public PlayerItemData.PlayerItemSkin skin
	{
		get
		{
			return _skin;
		}
		set
		{
			_skin = value;
			UpdateSkin();
		}
	}


	void OnEnable()
	{
		EventManager.instance.onItemSkinSelected.AddListener(OnItemSkinSelected);

		UpdateSkin();
	}

	void OnDisable()
	{
		EventManager.instance.onItemSkinSelected.RemoveListener(OnItemSkinSelected);
	}

	private void UpdateSkin()
	{
		if (_skin != null)
		{
			// The sprite is cleared so only the skin material and colour show; a null skin leaves
			// the image unchanged.
			colorImage.sprite = null;
			colorImage.material = _skin.skinBox.material;
			colorImage.color = _skin.skinBox.color;
		}
	}

	public void OnButtonClick()
	{
		EventManager.instance.onItemSkinSelected.Invoke(_skin);
	}

	private void OnItemSkinSelected(PlayerItemData.PlayerItemSkin skin)
	{
		SetSelected(skin == _skin);
	}

	public void SetSelected(bool selected)
	{
		outline.effectColor = selected ? Color.yellow : Color.black;
	}

}
