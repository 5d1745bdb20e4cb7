// Stand-in for UnityEngine.UI.Graphic (and MaskableGraphic), UnityEngine.CanvasRenderer, Canvas, RenderMode:
// dirty flags, and a rebuild each frame that fills the mesh through OnPopulateMesh and hands mesh and material to the CanvasRenderer.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine {
	/// <summary>
	/// Unity's ScreenSpaceCamera (1) is not defined here.
	/// </summary>
	public enum RenderMode { ScreenSpaceOverlay = 0, WorldSpace = 2 }

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour {
		[SerializeField] RenderMode m_RenderMode;
		/// <summary>
		/// Read-only here; Unity's renderMode can also be set.
		/// </summary>
		public RenderMode renderMode => m_RenderMode;
	}

	public sealed class CanvasRenderer : Component {
		[NonSerialized] Mesh m_Mesh;
		[NonSerialized] Material m_Material;
		[NonSerialized] Texture m_Texture;
		public void SetMesh(Mesh mesh) => m_Mesh = mesh;
		/// <summary>
		/// The index is ignored and only one material is kept; Unity's CanvasRenderer keeps one per
		/// index.
		/// </summary>
		public void SetMaterial(Material material, int index) => m_Material = material;
		public Material GetMaterial() => m_Material;
		public void SetTexture(Texture texture) => m_Texture = texture;
	}
}

namespace UnityEngine.UI {
	[DisallowMultipleComponent, RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour {
		static Material s_DefaultUI;
		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		[NonSerialized] bool m_VertsDirty, m_MaterialDirty;
		[NonSerialized] Mesh m_Mesh;
		[NonSerialized] RectTransform m_RectTransform;
		[NonSerialized] CanvasRenderer m_CanvasRenderer;

		static Material DefaultUI {
			get {
				if (!s_DefaultUI) s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
				return s_DefaultUI;
			}
		}
		public virtual Material material {
			get => m_Material ? m_Material : DefaultUI;
			set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); }
		}
		public virtual Material materialForRendering => material;
		/// <summary>
		/// Unity's Graphic gives a white texture here; this one gives the material's _MainTex.
		/// </summary>
		public virtual Texture mainTexture => material.mainTexture;
		public virtual Color color {
			get => m_Color;
			set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); }
		}
		public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }

		public RectTransform rectTransform {
			get {
				if (!m_RectTransform) m_RectTransform = GetComponent<RectTransform>();
				if (!m_RectTransform) m_RectTransform = gameObject.AddComponent<RectTransform>();
				return m_RectTransform;
			}
		}
		public Canvas canvas => GetComponentInParent<Canvas>();
		public CanvasRenderer canvasRenderer {
			get {
				if (!m_CanvasRenderer) m_CanvasRenderer = GetComponent<CanvasRenderer>();
				if (!m_CanvasRenderer) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
				return m_CanvasRenderer;
			}
		}

		public virtual void SetVerticesDirty() => m_VertsDirty = true;
		public virtual void SetMaterialDirty() => m_MaterialDirty = true;

		// Unity rebuilds dirty graphics before the canvas renders; the stand-in does it once per frame.
		internal override void StandInTick() {
			if (m_VertsDirty) { m_VertsDirty = false; UpdateGeometry(); }
			if (m_MaterialDirty) { m_MaterialDirty = false; UpdateMaterial(); }
		}

		protected virtual void UpdateGeometry() {
			var vh = new VertexHelper();
			var r = rectTransform.rect;
			if (r.width >= 0f && r.height >= 0f) OnPopulateMesh(vh);
			if (!m_Mesh) m_Mesh = new Mesh { name = "Shared UI Mesh" };
			// No IMeshModifier components get to change the vertices first, unlike Unity.
			vh.FillMesh(m_Mesh);
			canvasRenderer.SetMesh(m_Mesh);
		}

		protected virtual void UpdateMaterial() {
			if (!IsActive()) return;
			canvasRenderer.SetMaterial(materialForRendering, 0);
			canvasRenderer.SetTexture(mainTexture);
		}

		// A quad over the rectangle in the graphic's colour.
		protected virtual void OnPopulateMesh(VertexHelper vh) {
			var r = rectTransform.rect;
			Color32 c = color;
			vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}

		protected override void OnEnable() { SetVerticesDirty(); SetMaterialDirty(); }
		protected override void OnRectTransformDimensionsChange() { if (gameObject.activeInHierarchy) SetVerticesDirty(); }

		internal static void StandInReset() => s_DefaultUI = null;
	}

	/// <summary>
	/// Empty here, so nothing is masked, unlike Unity's MaskableGraphic.
	/// </summary>
	public abstract class MaskableGraphic : Graphic {}
}
