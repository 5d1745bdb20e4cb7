// Stand-in for UnityEngine.Material: a shader plus named float, colour/vector and texture properties and keywords.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		// Serialized by property name; colours are stored as vectors, texture offset/scale as "<name>_ST" (scale xy, offset zw).
		[SerializeField] string m_Shader;
		[SerializeField] Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		[SerializeField] Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		[SerializeField] Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		[SerializeField] List<string> m_Keywords = new List<string>();
		[SerializeField] int m_RenderQueue = -1;
		[NonSerialized] internal Renderer StandInOwner;

		// For the asset loader only (Unity has no parameterless constructor).
		Material() {}
		public Material(Shader shader) {
			if (!shader) throw new ArgumentNullException(nameof(shader));
			m_Shader = shader.name;
		}
		public Material(Material source) {
			if (!source) throw new ArgumentNullException(nameof(source));
			name = source.name;
			m_Shader = source.m_Shader;
			m_RenderQueue = source.m_RenderQueue;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader {
			get => Shader.Find(m_Shader);
			set => m_Shader = value ? value.name : null;
		}
		public int renderQueue {
			// A queue left at -1 reads as 2000 here whatever the shader, unlike Unity, which then
			// gives the shader's own queue (such as 3000 for a transparent shader).
			get => m_RenderQueue >= 0 ? m_RenderQueue : 2000;
			set => m_RenderQueue = value;
		}
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		static string N(int id) => Shader.StandInPropertyName(id) ?? "#" + id;

		public bool HasProperty(string name) {
			if (m_Floats.ContainsKey(name) || m_Vectors.ContainsKey(name) || m_Textures.ContainsKey(name)) return true;
			var s = shader;
			return s && Array.IndexOf(s.StandInProperties, name) >= 0;
		}

		public void SetFloat(string name, float value) => m_Floats[name] = value;
		public void SetFloat(int nameID, float value) => SetFloat(N(nameID), value);
		/// <summary>
		/// An unset float reads 0 here even where the shader declares a default, unlike Unity,
		/// which fills a new material with its shader's default values; GetVector likewise gives
		/// white only for "_Color" and zero for any other unset vector.
		/// </summary>
		public float GetFloat(string name) => m_Floats.TryGetValue(name, out var f) ? f : 0f;
		public float GetFloat(int nameID) => GetFloat(N(nameID));

		public void SetVector(string name, Vector4 value) => m_Vectors[name] = value;
		public void SetVector(int nameID, Vector4 value) => SetVector(N(nameID), value);
		public Vector4 GetVector(string name) {
			if (m_Vectors.TryGetValue(name, out var v)) return v;
			return name == "_Color" && HasProperty(name) ? new Vector4(1f, 1f, 1f, 1f) : Vector4.zero;
		}
		public Vector4 GetVector(int nameID) => GetVector(N(nameID));
		public void SetColor(string name, Color value) => SetVector(name, new Vector4(value.r, value.g, value.b, value.a));
		public void SetColor(int nameID, Color value) => SetColor(N(nameID), value);
		public Color GetColor(string name) { var v = GetVector(name); return new Color(v.x, v.y, v.z, v.w); }
		public Color GetColor(int nameID) => GetColor(N(nameID));

		public void SetTexture(string name, Texture value) => m_Textures[name] = value;
		public void SetTexture(int nameID, Texture value) => SetTexture(N(nameID), value);
		public Texture GetTexture(string name) => m_Textures.TryGetValue(name, out var t) ? t : null;
		public Texture GetTexture(int nameID) => GetTexture(N(nameID));

		Vector4 ST(string name) => m_Vectors.TryGetValue(name + "_ST", out var v) ? v : new Vector4(1f, 1f, 0f, 0f);
		public void SetTextureOffset(int nameID, Vector2 value) { string n = N(nameID); var v = ST(n); v.z = value.x; v.w = value.y; m_Vectors[n + "_ST"] = v; }
		public Vector2 GetTextureOffset(int nameID) { var v = ST(N(nameID)); return new Vector2(v.z, v.w); }
		public void SetTextureScale(int nameID, Vector2 value) { string n = N(nameID); var v = ST(n); v.x = value.x; v.y = value.y; m_Vectors[n + "_ST"] = v; }
		public Vector2 GetTextureScale(int nameID) { var v = ST(N(nameID)); return new Vector2(v.x, v.y); }

		public void EnableKeyword(string keyword) { if (!m_Keywords.Contains(keyword)) m_Keywords.Add(keyword); }
		public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
		public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
		public string[] shaderKeywords {
			get => m_Keywords.ToArray();
			set => m_Keywords = new List<string>(value ?? new string[0]);
		}

		public void CopyPropertiesFromMaterial(Material mat) {
			m_Floats = new Dictionary<string, float>(mat.m_Floats);
			m_Vectors = new Dictionary<string, Vector4>(mat.m_Vectors);
			m_Textures = new Dictionary<string, Texture>(mat.m_Textures);
			m_Keywords = new List<string>(mat.m_Keywords);
		}
	}
}
