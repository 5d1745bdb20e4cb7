// Stand-in for UnityEngine.TextMesh: the 3D text's string (no glyphs are generated).
namespace UnityEngine {
	public sealed class TextMesh : Component {
		[SerializeField] string m_Text = "";
		public string text { get => m_Text; set => m_Text = value; }
	}
}
