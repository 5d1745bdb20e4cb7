// Stand-in for UnityEngine.Shader: shaders by name with the properties they declare, stable property ids, global values.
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
		static Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		static Dictionary<int, Vector4> globalVectors = new Dictionary<int, Vector4>();

		internal string[] StandInProperties;

		Shader(string name) {
			this.name = name;
			StandInProperties = declared.TryGetValue(name, out var p) ? p : common;
		}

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
			globalVectors = new Dictionary<int, Vector4>();
		}
	}
}
