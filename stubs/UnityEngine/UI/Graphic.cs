// Stands in for the Unity engine: UnityEngine.UI graphics (UIBehaviour, Graphic, MaskableGraphic,
// Image, RawImage, Text). Nothing is drawn: each keeps the values set on it.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		static Material s_DefaultUI;

		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;

		// The material a Graphic uses when none is set (Unity's shared "Default UI Material").
		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultUI == null)
				{
					s_DefaultUI = new Material(Shader.Find("UI/Default"));
					s_DefaultUI.name = "Default UI Material";
				}
				return s_DefaultUI;
			}
		}

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
			set { m_Material = value; }
		}

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1.0f;
		[SerializeField] bool m_PreserveAspect;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }

		// Sizes the RectTransform to the sprite's size in pixels.
		public void SetNativeSize()
		{
			if (m_Sprite == null || rectTransform == null)
				return;
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = m_Sprite.rect.size;
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = String.Empty;
		[SerializeField] int m_FontSize = 14;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? String.Empty; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
	}
}
