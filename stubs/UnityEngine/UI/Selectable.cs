// Stands in for the Unity engine: UnityEngine.UI controls (Selectable, ColorBlock, Button, Toggle,
// Slider, InputField). They keep their values; onClick/onValueChanged invoke their listeners, which
// is how a press or a change is made here (Button.onClick.Invoke() presses a button).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock block = new ColorBlock();
				block.normalColor = new Color32(255, 255, 255, 255);
				return block;
			}
		}
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }

		// False when the control or any enclosing enabled CanvasGroup is not interactable.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			foreach (CanvasGroup group in GetComponentsInParent<CanvasGroup>())
			{
				if (group.enabled && !group.interactable)
					return false;
			}
			return true;
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;

		public ToggleEvent onValueChanged = new ToggleEvent();

		// Setting a new value raises onValueChanged; setting the same value does nothing.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(m_IsOn);
			}
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] RectTransform m_FillRect;
		[SerializeField] float m_MinValue = 0f;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] protected float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; } }

		// Clamped to [minValue, maxValue]; a change raises onValueChanged.
		public virtual float value { get { return m_Value; } set { Set(value); } }

		void Set(float input)
		{
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			m_OnValueChanged.Invoke(newValue);
		}
	}

	public class InputField : Selectable
	{
		[SerializeField] protected string m_Text = String.Empty;

		public string text { get { return m_Text; } set { m_Text = value ?? String.Empty; } }
	}
}
