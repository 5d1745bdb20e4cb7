// Stand-in for UnityEngine.TextAsset: a .txt, .json or .bytes file under Resources read as UTF-8 text.
using System.Text;

namespace UnityEngine {
	public class TextAsset : Object {
		readonly byte[] data;
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
	}
}
