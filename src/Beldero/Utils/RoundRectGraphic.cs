/*
 * Draws a rounded rectangle as a UI Graphic whose material is rebuilt on each refresh from a
 * RoundRect and the assigned material. An optional shadowObject, another instance of this class,
 * follows this one's transform every frame and draws the shadow from a copy of that material. The
 * shadow recognises itself because its m_Material is the dependent material assigned here, and it
 * then skips its own updates.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Beldero.Utils {
[ExecuteInEditMode]
public class RoundRectGraphic : Graphic {
	public RoundRectGraphic shadowObject;
	public RoundRect roundRect;

	private Vector2 expand_size = Vector2.zero;
	private Rect total_rect;

	private RectTransform rtfm;

	private bool isShadow {
		get {
			return RoundRect.Dependent(m_Material);
		}
	}

	protected override void Awake() {
		if(roundRect == null) roundRect = new RoundRect();

		rtfm = rectTransform;
	}

	protected override void OnPopulateMesh (VertexHelper vh) {
		// A shadow draws with a clear vertex color.
		RoundRect.PopulateMesh(vh, rtfm.pivot, rtfm.rect.size, expand_size, total_rect, isShadow ? Color.clear : color);
	}

	private Material mat;

	private void UpdateMat() {
		if(isShadow) return; // do nothing

		Rect rect = rtfm.rect;
		Vector2 size = rect.size;
		roundRect.UpdateMaterial(ref mat, m_Material, ref size);

		if(shadowObject) {
			shadowObject.m_Material = mat;

			// The copy is made before UpdateRect clears the shadow color on mat, so the shadow
			// object keeps that color.
			RoundRect.UpdateShadowMaterial(ref shadowObject.mat, mat);
		}

		if(RoundRect.UpdateRect(rect.center, size, mat, color, ref expand_size, ref total_rect, shadowObject)) UpdateGeometry();


		// Border blur is kept at least one pixel wide: a square pixel of side p has a diagonal of
		// p√2, which divided by √2 gives p.
		float pixs = ObjectUtils.PixelSize(canvas, rtfm).magnitude / Mathf.Sqrt(2);

		mat.SetFloat("_BorderBlur", Mathf.Max(mat.GetFloat("_BorderBlur"), pixs));
	}

	protected override void OnDestroy() {
		if(Application.isPlaying) {
			if(mat) Destroy(mat);
			if(shadowObject) Destroy(shadowObject.gameObject);
		} else {
			if(mat) DestroyImmediate(mat);
			if(shadowObject) DestroyImmediate(shadowObject.gameObject);
		}
	}

	private void LateUpdate() {
		if(isShadow) return; // do nothing

		//fit-shadow-matrix
		if(shadowObject) {
			RectTransform stfm = shadowObject.rectTransform;
			RoundRect.UpdateShadowMatrix(rtfm, stfm);

			//match-rect-transform
			stfm.pivot = rtfm.pivot;
			stfm.sizeDelta = rtfm.sizeDelta;
			stfm.anchoredPosition = rtfm.anchoredPosition;

			stfm.anchorMin = rtfm.anchorMin;
			stfm.anchorMax = rtfm.anchorMax;

			stfm.offsetMin = rtfm.offsetMin;
			stfm.offsetMax = rtfm.offsetMax;

			shadowObject.expand_size = expand_size;
			shadowObject.total_rect = total_rect;
			shadowObject.m_Material = mat;
			shadowObject.raycastTarget = false;

			shadowObject.UpdateGeometry();
		}


		Bounds bounds = new Bounds();

		if(roundRect.fitToChildren && ObjectUtils.UpdateBounds(transform, ref bounds, true, false) != 0) {
			// Resizes so the rect equals the children's bounds plus the margin on each side. For
			// example, a 100-wide rect with 80-wide bounds and margin 5 shrinks by 10.
			rtfm.sizeDelta += (Vector2)bounds.size + roundRect.fitMargin * 2 - rtfm.rect.size;
		} else {
			SetMaterialDirty(); // animation
		}
	}

	public override Material materialForRendering {
		get {
			if(!mat) UpdateMat();
			return mat;
		}
	}

	public override Texture mainTexture {
		get {
			if(!mat) UpdateMat();
			return mat.mainTexture;
		}
	}

	protected override void UpdateMaterial() {
		UpdateMat();
		base.UpdateMaterial();
	}

	protected override void OnRectTransformDimensionsChange() {
		SetMaterialDirty();
	}
}
}
