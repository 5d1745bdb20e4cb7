/*
 * Swaps a renderer's mesh and textures from Resources when the UI language changes. Paths are
 * built as root/objectName_lang, with _mesh added for meshes and _Alpha for an optional alpha
 * texture. Each lookup falls back to the uni variant and then to the default language.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class MeshLangSwitcher : BaseLangSwitcher {

	public string rootTextureLocation = "UI/Textures"; 
	public string rootMeshLocation = "UI/Meshes";

	Renderer _renderer;
	string _suffixTextureUri = string.Empty;
	string _suffixMeshUri = string.Empty;

	public string suffixTextureUri {
		get {
			return _suffixTextureUri;
		}
		set {
			_suffixTextureUri = value;
		}
	}
	public string suffixMeshUri {
		get {
			return _suffixMeshUri;
		}
		set {
			_suffixMeshUri = value;
		}
	}

	protected override void DoInitAwake()
	{
		_renderer = GetComponent<Renderer>(); 
		// For an object named Door with the default root this gives UI/Textures/Door_, and the
		// language token is appended to it at load time.
		_suffixTextureUri = rootTextureLocation + "/" + name + "_"; 
		_suffixMeshUri = rootMeshLocation + "/" + name + "_";
	}

	protected override void OnChangeLangUI(MageAppUILang newLang)
	{
		string uri = string.Empty;
		
		// The none language maps to the shared uni resources, and any other language uses its enum
		// name as the path token.
		string value = (newLang == MageAppUILang.none) ? "uni" :  System.Enum.GetName(newLang.GetType(), newLang); 

		//Mesh
		if (!string.IsNullOrEmpty (rootMeshLocation)) {
			uri = _suffixMeshUri + value + "_mesh";
			Mesh mesh = Resources.Load<Mesh> (uri);
			if (mesh == null){
				// fallback
				string meshValue = "uni";
				uri = _suffixMeshUri + meshValue + "_mesh";
				mesh = Resources.Load<Mesh> (uri);
				if (mesh == null) {
					// fallback
					meshValue = AppSettings.instance.ui.defaultLangStr;
					uri = _suffixMeshUri + meshValue + "_mesh";
					mesh = Resources.Load<Mesh> (uri);
				}
			} 
			// If all three mesh lookups fail, the existing mesh is left as it is.
			if (mesh != null) {
				MeshFilter meshFilter = GetComponent<MeshFilter> ();
				if (meshFilter == null) {
					meshFilter = gameObject.AddComponent<MeshFilter> ();
				}
				meshFilter.sharedMesh = mesh;
			}
		}

		//Texture
		if (!string.IsNullOrEmpty (rootTextureLocation)) {
			if (_renderer == null) {
				_renderer = GetComponent<Renderer> (); 
			}
			if (_renderer != null) {
				Material material = _renderer.material;
				uri = _suffixTextureUri + value;
				Texture2D texture = Resources.Load<Texture2D> (uri);
				// Unlike the mesh case, a failed texture lookup still assigns null to mainTexture,
				// and no fallback is tried when the token is already uni.
				if (texture == null && value != "uni") {
					//-- если нет перевода, то грузим uni
					value = "uni";
					uri = _suffixTextureUri + value;
					texture = Resources.Load<Texture2D> (uri);
					if (texture == null) {
						// fallback
						value = AppSettings.instance.ui.defaultLangStr;
						uri = _suffixTextureUri + value;
						texture = Resources.Load<Texture2D> (uri);
					}
				}
				material.mainTexture = texture;
				//текстуры прозрачности (опция)
				string shaderProp = string.Empty;
				// Uses the first alpha property name from AppConfig that the material's shader
				// has.
				for (int i = 0; i < AppConfig.propAlphaTextureInShader.Length; i++) {
					if (material.HasProperty(AppConfig.propAlphaTextureInShader[i])) {
						shaderProp = AppConfig.propAlphaTextureInShader[i];
						break;
					}
				}
				if (!string.IsNullOrEmpty (shaderProp)) {
					//грузим _Alpha-текстуру для нужного языка
					uri = _suffixTextureUri + value + "_Alpha";
					texture = Resources.Load<Texture2D>(uri);	//если её нет, то всё равно загружаем !
					material.SetTexture(shaderProp, texture);
				}
			}
		}
	}
}
