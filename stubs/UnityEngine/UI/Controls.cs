// Stand-in for UnityEngine.UI Selectable, Button (onClick raised by a pointer click while interactable) and Text (its string; no glyphs).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Selectable : UIBehaviour {
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public virtual bool IsInteractable() => m_Interactable;
	}

	public class Button : Selectable, IPointerClickHandler {
		[Serializable] public class ButtonClickedEvent : UnityEvent {}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get => m_OnClick ??= new ButtonClickedEvent(); set => m_OnClick = value; }

		public virtual void OnPointerClick(PointerEventData eventData) {
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}
	}

	public class Text : MaskableGraphic {
		[SerializeField] string m_Text = "";
		public virtual string text {
			get => m_Text;
			set { if (m_Text == value) return; m_Text = value; SetVerticesDirty(); }
		}
		// No font is available, so no glyph quads are generated.
		protected override void OnPopulateMesh(VertexHelper toFill) => toFill.Clear();
	}
}
