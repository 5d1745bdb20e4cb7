// Stand-in for UnityEngine.Shader: shaders by name with the properties they declare (and their attributes), stable property
// ids, global values.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Shader : Object {
		// Properties that Unity's built-in shaders of these names declare; any other shader declares _Color and _MainTex.
		static readonly Dictionary<string, string[]> declared = new Dictionary<string, string[]> {
			["Unlit/Texture"] = new[] { "_MainTex" },
			["Unlit/Transparent"] = new[] { "_MainTex" },
			["Unlit/Transparent Cutout"] = new[] { "_MainTex", "_Cutoff" },
			["Unlit/Color"] = new[] { "_Color" },
		};
		static readonly string[] common = { "_Color", "_MainTex" };
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly List<string> names = new List<string>();
		static Dictionary<string, string[]> custom = new Dictionary<string, string[]>();
		static Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		static Dictionary<int, Vector4> globalVectors = new Dictionary<int, Vector4>();

		internal string[] StandInProperties;
		string[][] attributes;

		// A declaration is written as in ShaderLab, attributes first: "[Toggle(USE_X)] _UseX".
		Shader(string name) {
			this.name = name;
			var decl = custom.TryGetValue(name, out var c) ? c : declared.TryGetValue(name, out var p) ? p : common;
			StandInProperties = new string[decl.Length];
			attributes = new string[decl.Length][];
			for (int i = 0; i < decl.Length; i++) {
				var attrs = new List<string>();
				string d = decl[i].Trim();
				while (d.StartsWith("[")) {
					int end = d.IndexOf(']');
					attrs.Add(d.Substring(1, end - 1).Trim());
					d = d.Substring(end + 1).TrimStart();
				}
				StandInProperties[i] = d;
				attributes[i] = attrs.ToArray();
			}
		}

		// A shader of the game's own (tests declare the ones they use); replaces an earlier one of that name.
		internal static void StandInDeclare(string name, params string[] properties) {
			custom[name] = properties;
			found.Remove(name);
		}

		public int GetPropertyCount() => StandInProperties.Length;
		public string GetPropertyName(int propertyIndex) => StandInProperties[propertyIndex];
		public int GetPropertyNameId(int propertyIndex) => PropertyToID(StandInProperties[propertyIndex]);
		public string[] GetPropertyAttributes(int propertyIndex) => (string[])attributes[propertyIndex].Clone();

		public static Shader Find(string name) {
			if (name == null) return null;
			if (!found.TryGetValue(name, out var s) || !s) found[name] = s = new Shader(name);
			return s;
		}

		// Ids are never reset: game code keeps them in static fields.
		public static int PropertyToID(string name) {
			if (!ids.TryGetValue(name, out int id)) { ids[name] = id = names.Count + 1; names.Add(name); }
			return id;
		}

		internal static string StandInPropertyName(int id) => id > 0 && id <= names.Count ? names[id - 1] : null;

		public static void SetGlobalVector(string name, Vector4 value) => globalVectors[PropertyToID(name)] = value;
		public static Vector4 GetGlobalVector(string name) => globalVectors.TryGetValue(PropertyToID(name), out var v) ? v : Vector4.zero;

		internal static void StandInReset() {
			found = new Dictionary<string, Shader>();
			custom = new Dictionary<string, string[]>();
			globalVectors = new Dictionary<int, Vector4>();
		}
	}
}
