// Stand-in for TextMesh Pro (TMP_Text, TextMeshPro, TextMeshProUGUI): the text's string (no glyphs are generated).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro {
	public abstract class TMP_Text : MaskableGraphic {
		[SerializeField] string m_text = "";
		public virtual string text {
			get => m_text;
			set { if (m_text == value) return; m_text = value; SetVerticesDirty(); }
		}
		protected override void OnPopulateMesh(VertexHelper toFill) => toFill.Clear();
	}

	public class TextMeshPro : TMP_Text {}
	public class TextMeshProUGUI : TMP_Text {}
}
