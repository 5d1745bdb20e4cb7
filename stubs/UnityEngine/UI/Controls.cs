// Stand-in for UnityEngine.UI Button (onClick raised by a left pointer click while active) and Text (its string; no glyphs).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Button : UIBehaviour, IPointerClickHandler {
		[Serializable] public class ButtonClickedEvent : UnityEvent {}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick => m_OnClick ??= new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData) {
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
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
