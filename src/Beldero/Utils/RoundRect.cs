/*
 * Holds the per-element settings for a rounded-rectangle UI shape and turns them into material
 * properties, quad geometry and shadow transforms for a shared shader. UpdateMaterial merges these
 * fields with a source material. UpdateRect then works out the area covered by the shape and its
 * inline shadow, and PopulateMesh builds a quad sized to that area. UpdateShadowMaterial copies a
 * finished material onto a second one, and UpdateShadowMatrix keeps a shadow transform lined up
 * with its owner. Materials and meshes created here carry one fixed set of hide flags, which
 * Dependent uses to recognise them later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Beldero.Utils {
[Serializable]
public class RoundRect {
	/// <summary>
	/// Each flag marks a field that UpdateMaterial takes from this object instead of from the
	/// source material; all sets every bit, and -1 is also the value UpdateMaterial uses internally
	/// to mean take everything from here.
	/// </summary>
	[Flags] public enum Overrides {
		none = 0, all = -1,
		texture = 1<<0, texturePosition = 1<<1, textureSize = 1<<2,
		gradientType = 1<<3, gradientRelative = 1<<4, gradientColor0 = 1<<5, gradientColor1 = 1<<6,
		gradientPosition = 1<<7, gradientSize = 1<<8, gradientAngle = 1<<9,
		borderColor = 1<<10, borderRadius = 1<<11, borderSize = 1<<12, borderBlur = 1<<13,
		displaceTexture = 1<<14, displaceUV = 1<<15, displaceConst = 1<<16, displaceFactor = 1<<17,
		shadowColor = 1<<18, shadowPosition = 1<<19, shadowDeltaSize = 1<<20, shadowDeltaBlur = 1<<21
	}

	public enum GradientType { None, Linear, Radial }

	public bool fitToChildren;
	public Vector2 fitMargin = Vector2.zero;

	public RoundRect.Overrides overrides = RoundRect.Overrides.none;

	public Texture texture;
	public Vector2 texturePosition = Vector2.zero, textureSize = Vector2.one;

	public GradientType gradientType = GradientType.None;
	public bool gradientRelative = false;
	public Color gradientColor0 = Color.white, gradientColor1 = Color.white;
	public Vector2 gradientPosition = Vector2.zero, gradientSize = Vector2.one;
	public float gradientAngle = 0f;

	public Color borderColor = Color.black;
	public float borderRadius = 0f;
	public float borderSize = 0f;
	public float borderBlur = 0f;

	public Texture displaceTexture;
	public Vector2 displaceUV = Vector2.zero;
	public float displaceConst = 0f, displaceFactor = 0f;

	public Color shadowColor = Color.black;
	public Vector2 shadowPosition = Vector2.zero;
	public float shadowDeltaSize = 0f, shadowDeltaBlur = 0f;

	//*** GPU Material ***//

	private static Shader shader;

	/// <summary>
	/// Shader property IDs, filled by InitStaticData and reused by every material call.
	/// </summary>
	private static int
		id_QuadXYWH, id_MainTex,
		id_GradientRelative, id_GradientColor0, id_GradientColor1, id_GradientXYWH, id_GradientAngle,
		id_BorderColor, id_BorderRadius, id_BorderSize, id_BorderBlur,
		id_DisplaceTex, id_DisplaceUVCF,
		id_ShadowColor, id_ShadowXYSB;

	/// <summary>
	/// Groups of flags whose fields are packed together into a single shader vector.
	/// </summary>
	private const RoundRect.Overrides
		mask_GradientXYWH = RoundRect.Overrides.gradientPosition | RoundRect.Overrides.gradientSize,
		mask_DisplaceUVCF = RoundRect.Overrides.displaceUV | RoundRect.Overrides.displaceConst | RoundRect.Overrides.displaceFactor,
		mask_ShadowXYSB = RoundRect.Overrides.shadowPosition | RoundRect.Overrides.shadowDeltaSize | RoundRect.Overrides.shadowDeltaBlur;

	/// <summary>
	/// Marker flags set on every material and mesh created here; Dependent compares against this
	/// exact combination.
	/// </summary>
	private const HideFlags hideFlags = HideFlags.HideInInspector | HideFlags.NotEditable | HideFlags.DontSave;

	public bool Overridden(Overrides mask) { return (overrides & mask) != 0; }

	/// <summary>
	/// Returns early once the shader has been found, so the ID lookups repeat only while
	/// Shader.Find has not yet returned a shader.
	/// </summary>
	private static void InitStaticData () {
		if(shader) return;

		shader = Shader.Find("BelderoUI/RoundRect");

		id_QuadXYWH = Shader.PropertyToID("_QuadXYWH");
		id_MainTex = Shader.PropertyToID("_MainTex");

		id_GradientRelative = Shader.PropertyToID("_GradientRelative");
		id_GradientColor0 = Shader.PropertyToID("_GradientColor0");
		id_GradientColor1 = Shader.PropertyToID("_GradientColor1");
		id_GradientXYWH = Shader.PropertyToID("_GradientXYWH");
		id_GradientAngle = Shader.PropertyToID("_GradientAngle");

		id_BorderColor = Shader.PropertyToID("_BorderColor");
		id_BorderRadius = Shader.PropertyToID("_BorderRadius");
		id_BorderSize = Shader.PropertyToID("_BorderSize");
		id_BorderBlur = Shader.PropertyToID("_BorderBlur");

		id_DisplaceTex = Shader.PropertyToID("_DisplaceTex");
		id_DisplaceUVCF = Shader.PropertyToID("_DisplaceUVCF");

		id_ShadowColor = Shader.PropertyToID("_ShadowColor");
		id_ShadowXYSB = Shader.PropertyToID("_ShadowXYSB");
	}

	/// <summary>
	/// True only when obj exists and its hide flags equal the set applied here, which singles out
	/// materials and meshes made by this class.
	/// </summary>
	public static bool Dependent (UnityEngine.Object obj) {
		if(!obj) return false;
		return obj.hideFlags == hideFlags;
	}

	/// <summary>
	/// Creates mat on first use (cloned from src when present, otherwise built from the shader) and
	/// writes every shader property and keyword into it. Each value comes from this object's field
	/// when its override bit is set, and from src otherwise. When displacement is on, size is
	/// widened in place so the caller can enlarge the drawn area.
	/// </summary>
	public void UpdateMaterial (ref Material mat, Material src, ref Vector2 size) {
		if(!shader) InitStaticData();

		if(!mat) {
			mat = src ? new Material(src) : new Material(shader);
			mat.name = "RoundRect (Instance)";
		}

		mat.hideFlags = hideFlags;
		if(mat.shader != shader) mat.shader = shader;


		// When src is missing or uses another shader, ovd is -1, so every has() check passes and
		// src is never read; otherwise only the flagged fields replace src's values.
		int ovd = src && src.shader == shader ? (int)overrides : -1;
		bool has(Overrides mask) { return (ovd & (int)mask) != 0; }

		Texture curr_texture = has(Overrides.texture) ? texture : src.GetTexture(id_MainTex);
		Vector2
			curr_texturePosition = has(Overrides.texturePosition) ? texturePosition : src.GetTextureOffset(id_MainTex),
			curr_textureSize = has(Overrides.textureSize) ? textureSize : src.GetTextureScale(id_MainTex);

		bool
			curr_gradientLinear = has(Overrides.gradientType) ? gradientType == GradientType.Linear : src.IsKeywordEnabled("_GRADIENT_LINEAR"),
			curr_gradientRadial = has(Overrides.gradientType) ? gradientType == GradientType.Radial : src.IsKeywordEnabled("_GRADIENT_RADIAL");

		float curr_gradientRelative = has(Overrides.gradientRelative) ? (gradientRelative ? 1f : 0f) : src.GetFloat(id_GradientRelative);

		Color
			curr_gradientColor0 = has(Overrides.gradientColor0) ? gradientColor0 : src.GetColor(id_GradientColor0),
			curr_gradientColor1 = has(Overrides.gradientColor1) ? gradientColor1 : src.GetColor(id_GradientColor1);

		// Packed vectors start from src, or from neutral defaults when ovd is -1. Each overridden
		// component is then replaced on its own, so one flag can change x and y while z and w keep
		// src's values.
		Vector4 curr_gradientXYWH = ovd == -1 ? new Vector4(0, 0, 1, 1) : src.GetVector(id_GradientXYWH);
		if(has(Overrides.gradientPosition)) { curr_gradientXYWH.x = gradientPosition.x; curr_gradientXYWH.y = gradientPosition.y; }
		if(has(Overrides.gradientSize)) { curr_gradientXYWH.z = gradientSize.x; curr_gradientXYWH.w = gradientSize.y; }

		float curr_gradientAngle = has(Overrides.gradientAngle) ? gradientAngle : src.GetFloat(id_GradientAngle);

		// Two matching colors need no gradient, so both keywords are turned off; if src had both
		// keywords enabled, linear wins.
		if(curr_gradientColor0.SameAs(curr_gradientColor1)) {
			curr_gradientLinear = false;
			curr_gradientRadial = false;
		} else if(curr_gradientLinear) {
			curr_gradientRadial = false;
		}

		Color curr_borderColor = has(Overrides.borderColor) ? borderColor : src.GetColor(id_BorderColor);
		float
			curr_borderRadius = has(Overrides.borderRadius) ? borderRadius : src.GetFloat(id_BorderRadius),
			curr_borderSize = has(Overrides.borderSize) ? borderSize : src.GetFloat(id_BorderSize),
			curr_borderBlur = has(Overrides.borderBlur) ? borderBlur : src.GetFloat(id_BorderBlur);

		Texture curr_displaceTexture = has(Overrides.displaceTexture) ? displaceTexture : src.GetTexture(id_DisplaceTex);

		Vector4 curr_displaceUVCF = ovd == -1 ? new Vector4(0, 0, 0, 0) : src.GetVector(id_DisplaceUVCF);
		if(has(Overrides.displaceUV)) { curr_displaceUVCF.x = displaceUV.x; curr_displaceUVCF.y = displaceUV.y; }
		if(has(Overrides.displaceConst)) curr_displaceUVCF.z = displaceConst;
		if(has(Overrides.displaceFactor)) curr_displaceUVCF.w = displaceFactor;

		// Displacement counts as on only when its factor (w) is non-zero.
		bool curr_useDisplace = curr_displaceUVCF.w != 0;

		Vector4 curr_shadowColor = has(Overrides.shadowColor) ? shadowColor : src.GetColor(id_ShadowColor);

		Vector4 curr_shadowXYSB = ovd == -1 ? new Vector4(0, 0, 0, 0) : src.GetVector(id_ShadowXYSB);
		if(has(Overrides.shadowPosition)) { curr_shadowXYSB.x = shadowPosition.x; curr_shadowXYSB.y = shadowPosition.y; }
		if(has(Overrides.shadowDeltaSize)) curr_shadowXYSB.z = shadowDeltaSize;
		if(has(Overrides.shadowDeltaBlur)) curr_shadowXYSB.w = shadowDeltaBlur;

		// The quad is given in local units from 0,0 to the size passed in, before displacement
		// grows size below.
		mat.SetVector(id_QuadXYWH, new Vector4(0, 0, size.x, size.y));
		mat.SetTexture(id_MainTex, curr_texture);
		mat.SetTextureOffset(id_MainTex, curr_texturePosition);
		mat.SetTextureScale(id_MainTex, curr_textureSize);

		SetKeyword(mat, "_GRADIENT_LINEAR", curr_gradientLinear);
		SetKeyword(mat, "_GRADIENT_RADIAL", curr_gradientRadial);
		mat.SetFloat(id_GradientRelative, curr_gradientRelative);
		mat.SetColor(id_GradientColor0, curr_gradientColor0);
		mat.SetColor(id_GradientColor1, curr_gradientColor1);
		mat.SetVector(id_GradientXYWH, curr_gradientXYWH);
		mat.SetFloat(id_GradientAngle, curr_gradientAngle);

		mat.SetColor(id_BorderColor, curr_borderColor);
		mat.SetFloat(id_BorderRadius, curr_borderRadius);
		mat.SetFloat(id_BorderSize, curr_borderSize);
		mat.SetFloat(id_BorderBlur, curr_borderBlur);

		SetKeyword(mat, "USE_DISPLACE", curr_useDisplace);
		mat.SetTexture(id_DisplaceTex, curr_displaceTexture);
		mat.SetVector(id_DisplaceUVCF, curr_displaceUVCF);

		mat.SetColor(id_ShadowColor, curr_shadowColor);
		mat.SetVector(id_ShadowXYSB, curr_shadowXYSB);

		// The largest offset over the 0..1 range, doubled, is added to both width and height. For
		// example, const 0.25 and factor 4 give x1 = -1 and x2 = 3, so size grows by 6 on each
		// axis.
		if(curr_useDisplace) {
			float x1 = (0f - curr_displaceUVCF.z) * curr_displaceUVCF.w, x2 = (1f - curr_displaceUVCF.z) * curr_displaceUVCF.w;
			float xsize = Mathf.Max(x1, x2) * 2f;
			size.x += xsize; size.y += xsize;
		}
	}

	/// <summary>
	/// Gives a second material the same property values and keywords as src, including its quad
	/// rectangle, with no overrides applied. Unlike UpdateMaterial, a missing mat is always cloned
	/// from src, so src must not be null.
	/// </summary>
	public static void UpdateShadowMaterial (ref Material mat, Material src) {
		if(!shader) InitStaticData();

		if(!mat) {
			mat = new Material(src);
			mat.name = "RoundRect (Instance)";
		}

		mat.hideFlags = hideFlags;
		if(mat.shader != shader) mat.shader = shader;

		Texture curr_texture = src.GetTexture(id_MainTex);
		Vector2
			curr_texturePosition = src.GetTextureOffset(id_MainTex),
			curr_textureSize = src.GetTextureScale(id_MainTex);

		bool
			curr_gradientLinear = src.IsKeywordEnabled("_GRADIENT_LINEAR"),
			curr_gradientRadial = src.IsKeywordEnabled("_GRADIENT_RADIAL");

		float curr_gradientRelative = src.GetFloat(id_GradientRelative);

		Color
			curr_gradientColor0 = src.GetColor(id_GradientColor0),
			curr_gradientColor1 = src.GetColor(id_GradientColor1);

		Vector4 curr_gradientXYWH = src.GetVector(id_GradientXYWH);

		float curr_gradientAngle = src.GetFloat(id_GradientAngle);

		Color curr_borderColor = src.GetColor(id_BorderColor);
		float
			curr_borderRadius = src.GetFloat(id_BorderRadius),
			curr_borderSize = src.GetFloat(id_BorderSize),
			curr_borderBlur = src.GetFloat(id_BorderBlur);

		Texture curr_displaceTexture = src.GetTexture(id_DisplaceTex);

		Vector4 curr_displaceUVCF = src.GetVector(id_DisplaceUVCF);

		// Here displacement is switched on when either the constant (z) or the factor (w) is
		// non-zero.
		bool curr_useDisplace = curr_displaceUVCF.z != 0 || curr_displaceUVCF.w != 0;

		Vector4 curr_shadowColor = src.GetColor(id_ShadowColor);

		Vector4 curr_shadowXYSB = src.GetVector(id_ShadowXYSB);

		mat.SetVector(id_QuadXYWH, src.GetVector(id_QuadXYWH));
		mat.SetTexture(id_MainTex, curr_texture);
		mat.SetTextureOffset(id_MainTex, curr_texturePosition);
		mat.SetTextureScale(id_MainTex, curr_textureSize);

		SetKeyword(mat, "_GRADIENT_LINEAR", curr_gradientLinear);
		SetKeyword(mat, "_GRADIENT_RADIAL", curr_gradientRadial);
		mat.SetFloat(id_GradientRelative, curr_gradientRelative);
		mat.SetColor(id_GradientColor0, curr_gradientColor0);
		mat.SetColor(id_GradientColor1, curr_gradientColor1);
		mat.SetVector(id_GradientXYWH, curr_gradientXYWH);
		mat.SetFloat(id_GradientAngle, curr_gradientAngle);

		mat.SetColor(id_BorderColor, curr_borderColor);
		mat.SetFloat(id_BorderRadius, curr_borderRadius);
		mat.SetFloat(id_BorderSize, curr_borderSize);
		mat.SetFloat(id_BorderBlur, curr_borderBlur);

		SetKeyword(mat, "USE_DISPLACE", curr_useDisplace);
		mat.SetTexture(id_DisplaceTex, curr_displaceTexture);
		mat.SetVector(id_DisplaceUVCF, curr_displaceUVCF);

		mat.SetColor(id_ShadowColor, curr_shadowColor);
		mat.SetVector(id_ShadowXYSB, curr_shadowXYSB);
	}

	private static void SetKeyword (Material m, string kw, bool state) {
		if(state) m.EnableKeyword(kw);
		else m.DisableKeyword(kw);
	}


	/// <summary>
	/// Fills vh with one quad around the pivot sized to expand_size, or to size when expand_size is
	/// zero. UVs are centred on zero, so the unexpanded rectangle spans -0.5..0.5 and the extra
	/// margin lies outside it. For size 100x50, expand 120x70 and pivot 0.5,0.5, the corners run
	/// from -60,-35 to 60,35 and the UVs from -0.6,-0.7 to 0.6,0.7.
	/// </summary>
	public static void PopulateMesh (VertexHelper vh, Vector2 pivot, Vector2 size, Vector2 expand_size, Rect total_rect, Color32 color) {
		if(expand_size.magnitude <= float.Epsilon) expand_size = size; // default or zero

		Vector2 margin = Vector2.Scale(Vector2.zero - pivot, expand_size);
		Vector2 margin2 = Vector2.Scale(Vector2.one - pivot, expand_size);

		Vector2 scale = new Vector2(expand_size.x / size.x, expand_size.y / size.y);
		Vector2 texMin = new Vector2(-0.5f * scale.x, -0.5f * scale.y), texMax = new Vector2(0.5f * scale.x, 0.5f * scale.y);

		vh.Clear();
		// Vertices go bottom-left, top-left, top-right, bottom-right, the order the two triangles
		// below depend on.
		vh.AddVert(new Vector3(margin.x, margin.y), color, new Vector2(texMin.x, texMin.y));
		vh.AddVert(new Vector3(margin.x, margin2.y), color, new Vector2(texMin.x, texMax.y));
		vh.AddVert(new Vector3(margin2.x, margin2.y), color, new Vector2(texMax.x, texMax.y));
		vh.AddVert(new Vector3(margin2.x, margin.y), color, new Vector2(texMax.x, texMin.y));

		// Two extra vertices at the corners of total_rect follow the quad; neither triangle uses
		// them.
		vh.AddVert(total_rect.min, color, Vector2.zero);
		vh.AddVert(total_rect.max, color, Vector2.zero);

		vh.AddTriangle(0, 1, 2);
		vh.AddTriangle(2, 3, 0);


		return;
	}

	/// <summary>
	/// Per-thread scratch arrays reused by the Mesh overload. They are allocated together on a
	/// thread's first call, so checking _tris alone is enough.
	/// </summary>
	[ThreadStatic] private static Vector3[] _vpos;
	[ThreadStatic] private static Color32[] _vcol;
	[ThreadStatic] private static Vector2[] _vtex;
	[ThreadStatic] private static int[] _tris;

	/// <summary>
	/// Builds the same quad as the VertexHelper overload, written into a Mesh that is created on
	/// demand and marked with the class hide flags. Slots 4 and 5 of the color and UV arrays are
	/// never written, so they keep their initial zero values.
	/// </summary>
	public static void PopulateMesh (ref Mesh mesh, Vector2 pivot, Vector2 size, Vector2 expand_size, Rect total_rect, Color32 color) {
		if(!mesh) {
			mesh = new Mesh();
			mesh.name = "RoundRect (Instance)";
		}

		mesh.hideFlags = hideFlags;

		if(expand_size.magnitude <= float.Epsilon) expand_size = size; // default or zero

		Vector2 margin = Vector2.Scale(Vector2.zero - pivot, expand_size);
		Vector2 margin2 = Vector2.Scale(Vector2.one - pivot, expand_size);

		Vector2 scale = new Vector2(expand_size.x / size.x, expand_size.y / size.y);
		Vector2 texMin = new Vector2(-0.5f * scale.x, -0.5f * scale.y), texMax = new Vector2(0.5f * scale.x, 0.5f * scale.y);

		if(_tris == null) {
			_vpos = new Vector3[6];
			_vcol = new Color32[6];
			_vtex = new Vector2[6];
			_tris = new int[6];
		}

		_vpos[0] = new Vector3(margin.x, margin.y);
		_vcol[0] = color;
		_vtex[0] = new Vector2(texMin.x, texMin.y);

		_vpos[1] = new Vector3(margin.x, margin2.y);
		_vcol[1] = color;
		_vtex[1] = new Vector2(texMin.x, texMax.y);

		_vpos[2] = new Vector3(margin2.x, margin2.y);
		_vcol[2] = color;
		_vtex[2] = new Vector2(texMax.x, texMax.y);

		_vpos[3] = new Vector3(margin2.x, margin.y);
		_vcol[3] = color;
		_vtex[3] = new Vector2(texMax.x, texMin.y);


		_vpos[4] = total_rect.min;
		_vpos[5] = total_rect.max;


		_tris[0] = 0; _tris[1] = 1; _tris[2] = 2;
		_tris[3] = 2; _tris[4] = 3; _tris[5] = 0;

		// Clearing first drops the old triangle indices, so they cannot conflict with the vertex
		// arrays assigned next.
		mesh.Clear();
		mesh.vertices = _vpos;
		mesh.uv = _vtex;
		mesh.colors32 = _vcol;
		mesh.triangles = _tris;
		mesh.RecalculateBounds();

		return;
	}

	/// <summary>
	/// Computes the rectangle covered by the shape and, for an inline shadow, by its shadow, then
	/// stores it with size in total_rect and expand_size. Returns true only when either stored
	/// value changed, which tells the caller to rebuild geometry.
	/// </summary>
	public static bool UpdateRect (Vector2 center, Vector2 size, Material mat, Color color, ref Vector2 expand_size, ref Rect total_rect, bool external_shadow) {
		Rect rect = new Rect(Vector2.zero, size);
		rect.center = center;

		// A separate shadow object draws the shadow, so the shadow on this material is made fully
		// transparent.
		if(external_shadow) {
			mat.SetColor(id_ShadowColor, Color.clear);
		} else {
			Color shadow = mat.GetColor(id_ShadowColor);
			// Shadow alpha is scaled by the graphic's alpha. This relies on UpdateMaterial having
			// just rewritten the shadow color; otherwise repeated calls would keep reducing it.
			shadow.a *= color.a;
			mat.SetColor(id_ShadowColor, shadow);
			Vector4 xysb = mat.GetVector(id_ShadowXYSB);

			if(shadow.a > 0) {
				// The shadow rectangle grows by the factor 1 + z and shifts by x,y. For example,
				// size 100x50 with z 0.2 and offset 10,-5 gives a 120x60 rectangle centred at
				// center + (10,-5).
				Rect rect_s = new Rect(Vector2.zero, size * (1f + xysb.z));
				rect_s.center = center + new Vector2(xysb.x, xysb.y);

				rect = rect.Encapsulate(rect_s);
			}
		}

		if(expand_size != size || total_rect != rect) {
			expand_size = size;
			total_rect = rect;
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Moves stfm to tfm's world x and y while keeping stfm's own z, copies the rotation, then
	/// rescales stfm so its axes match tfm's world axes.
	/// </summary>
	public static void UpdateShadowMatrix (Transform tfm, Transform stfm) {
		Vector3 pos = tfm.position;
		pos.z = stfm.position.z; // move z only
		stfm.position = pos;
		stfm.rotation = tfm.rotation;

		Matrix4x4 m = tfm.localToWorldMatrix;
		Vector4
			axisX = m.GetColumn(0), axisY = m.GetColumn(1), axisZ = m.GetColumn(2);

		// tfm's world axes are expressed in stfm's local space after the rotation has been copied.
		// Each diagonal component is therefore the scale factor still missing on that axis, and
		// multiplying it into localScale lines the two transforms up.
		m = stfm.worldToLocalMatrix;
		axisX = m.MultiplyVector(axisX);
		axisY = m.MultiplyVector(axisY);
		axisZ = m.MultiplyVector(axisZ);

		stfm.localScale = Vector3.Scale(stfm.localScale, new Vector3(axisX.x, axisY.y, axisZ.z));
	}
}
}
