// Stand-in for UnityEngine.Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer, SpriteRenderer), LODGroup:
// materials with Unity's per-renderer instancing on .material, world bounds from the mesh or sprite and the transform.
using System;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering {
	/// <summary>
	/// Only On (1) is defined; Unity's enum also has Off, TwoSided and ShadowsOnly.
	/// </summary>
	public enum ShadowCastingMode { On = 1 }
	/// <summary>
	/// Only BlendProbes (1) is defined; Unity's enum also has Off and other modes.
	/// </summary>
	public enum LightProbeUsage { BlendProbes = 1 }
}

namespace UnityEngine {
	public enum SkinQuality { Auto = 0 }

	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
		[SerializeField] bool m_ReceiveShadows = true;
		[SerializeField] LightProbeUsage m_LightProbeUsage = LightProbeUsage.BlendProbes;

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public ShadowCastingMode shadowCastingMode { get => m_CastShadows; set => m_CastShadows = value; }
		public bool receiveShadows { get => m_ReceiveShadows; set => m_ReceiveShadows = value; }
		public LightProbeUsage lightProbeUsage { get => m_LightProbeUsage; set => m_LightProbeUsage = value; }

		public Material sharedMaterial {
			get => m_Materials != null && m_Materials.Length > 0 ? m_Materials[0] : null;
			set {
				if (m_Materials == null || m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		// Reading .material gives this renderer its own copy ("<name> (Instance)") unless it already made one.
		Material Instance(int i) {
			var m = m_Materials[i];
			if (!m || m.StandInOwner == this) return m;
			m = new Material(m) { name = m.name + " (Instance)", StandInOwner = this };
			return m_Materials[i] = m;
		}
		public Material material {
			get => m_Materials != null && m_Materials.Length > 0 ? Instance(0) : null;
			set => sharedMaterial = value;
		}

		// Unity sends OnWillRenderObject for each camera that renders the object; the stand-in does not cull, so each frame every
		// enabled camera whose culling mask has the object's layer counts (with Camera.current set to it).
		internal override void StandInTick() {
			if (!m_Enabled) return;
			foreach (var cam in Camera.allCameras) {
				if ((cam.cullingMask & (1 << gameObject.layer)) == 0) continue;
				Camera.current = cam;
				try { gameObject.SendMessage("OnWillRenderObject", null, SendMessageOptions.DontRequireReceiver); }
				finally { Camera.current = null; }
			}
		}

		internal virtual bool StandInLocalBounds(out Bounds b) { b = default; return false; }

		// World axis-aligned box around the local bounds.
		public Bounds bounds {
			get {
				if (!StandInLocalBounds(out var b)) return new Bounds(transform.position, Vector3.zero);
				var m = transform.localToWorldMatrix;
				Vector3 e = b.extents, x = m.MultiplyVector(new Vector3(e.x, 0f, 0f)), y = m.MultiplyVector(new Vector3(0f, e.y, 0f)), z = m.MultiplyVector(new Vector3(0f, 0f, e.z));
				var size = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z)) * 2f;
				return new Bounds(m.MultiplyPoint3x4(b.center), size);
			}
		}
	}

	public class MeshRenderer : Renderer {
		internal override bool StandInLocalBounds(out Bounds b) {
			var f = GetComponent<MeshFilter>();
			var mesh = f ? f.sharedMesh : null;
			b = mesh ? mesh.bounds : default;
			return mesh;
		}
	}

	public class SkinnedMeshRenderer : Renderer {
		[SerializeField] Mesh m_Mesh;
		[SerializeField] Transform m_RootBone;
		[SerializeField] Transform[] m_Bones = new Transform[0];
		[SerializeField] SkinQuality m_Quality;
		[SerializeField] bool m_UpdateWhenOffscreen;

		public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
		public Transform rootBone { get => m_RootBone; set => m_RootBone = value; }
		public Transform[] bones { get => (Transform[])m_Bones.Clone(); set => m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
		public SkinQuality quality { get => m_Quality; set => m_Quality = value; }
		public bool updateWhenOffscreen { get => m_UpdateWhenOffscreen; set => m_UpdateWhenOffscreen = value; }

		/// <summary>
		/// Bones and rootBone play no part here: the box is the mesh's bounds through this object's
		/// transform, while Unity places skinned bounds relative to the root bone.
		/// </summary>
		internal override bool StandInLocalBounds(out Bounds b) {
			b = m_Mesh ? m_Mesh.bounds : default;
			return m_Mesh;
		}
	}

	public sealed class SpriteRenderer : Renderer {
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

		internal override bool StandInLocalBounds(out Bounds b) {
			b = m_Sprite ? m_Sprite.bounds : default;
			return m_Sprite;
		}
	}

	/// <summary>
	/// Only the enabled flag exists here; no LOD levels are stored or switched, unlike Unity's
	/// LODGroup.
	/// </summary>
	public class LODGroup : Component {
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
	}
}
