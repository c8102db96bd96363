// Stand-in for Unity's uGUI (UnityEngine.UI) controls: Selectable, Button (onClick runs on a click delivered through
// ExecuteEvents while the button is active and interactable), InputField (onEndEdit when the typing ends), Dropdown,
// ScrollRect hold their state.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct SpriteState
	{
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] SpriteState m_SpriteState;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;

		public Transition transition { get => m_Transition; set => m_Transition = value; }
		public SpriteState spriteState { get => m_SpriteState; set => m_SpriteState = value; }
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }

		/// <summary>
		/// Only this component's own flag counts here; Unity also returns false when a parent
		/// CanvasGroup blocks interaction.
		/// </summary>
		public virtual bool IsInteractable() => m_Interactable;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

		/// <summary>
		/// The event data is ignored here, so any pointer button clicks, unlike Unity, which reacts
		/// only to the left button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

		public string text { get => m_Text; set => m_Text = value ?? ""; }
		public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
	}

	public class Dropdown : Selectable
	{
		[SerializeField] int m_Value;

		public int value { get => m_Value; set => m_Value = value; }
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] float m_HorizontalNormalizedPosition;

		public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
		public float horizontalNormalizedPosition { get => m_HorizontalNormalizedPosition; set => m_HorizontalNormalizedPosition = value; }
	}
}
