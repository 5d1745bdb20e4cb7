// Stand-in for UnityEngine.TextAsset: the bytes of a .txt, .json or .bytes file under Resources, and its UTF-8 text.
using System.Text;

namespace UnityEngine {
	public class TextAsset : Object {
		readonly byte[] data;
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public byte[] bytes => data;
		public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
	}
}
