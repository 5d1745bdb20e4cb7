// Stand-in for UnityEngine.Mesh and MeshFilter: vertex data with real bounds.
using System;

namespace UnityEngine {
	public sealed class Mesh : Object {
		[SerializeField] Vector3[] m_Vertices = new Vector3[0];
		[SerializeField] Vector2[] m_UV = new Vector2[0];
		[SerializeField] Color32[] m_Colors = new Color32[0];
		[SerializeField] int[] m_Triangles = new int[0];
		[NonSerialized] Bounds m_Bounds;
		[NonSerialized] bool m_BoundsValid;

		static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

		public Vector3[] vertices { get => Copy(m_Vertices); set => m_Vertices = Copy(value); }
		public Vector2[] uv { get => Copy(m_UV); set => m_UV = Copy(value); }
		public Color32[] colors32 { get => Copy(m_Colors); set => m_Colors = Copy(value); }
		/// <summary>
		/// Private here; Unity's Mesh.vertexCount is public.
		/// </summary>
		int vertexCount => m_Vertices == null ? 0 : m_Vertices.Length;

		// Like Unity, assigning triangles checks the indices and recalculates the bounds.
		public int[] triangles {
			get => Copy(m_Triangles);
			set {
				var t = Copy(value);
				if (t.Length % 3 != 0 || Array.Exists(t, i => i < 0 || i >= vertexCount)) {
					Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + t.Length + ", VertexCount: " + vertexCount);
					return;
				}
				m_Triangles = t;
				RecalculateBounds();
			}
		}

		// The stand-in's meshes have one submesh.
		public int[] GetTriangles(int submesh) {
			if (submesh == 0) return triangles;
			Debug.LogError("Failed getting triangles. Submesh index is out of bounds.");
			return new int[0];
		}

		/// <summary>
		/// Unity lets callers assign bounds, but here the setter is private, so only
		/// RecalculateBounds, triangles and Clear change them.
		/// </summary>
		public Bounds bounds {
			get { if (!m_BoundsValid) RecalculateBounds(); return m_Bounds; }
			private set { m_Bounds = value; m_BoundsValid = true; }
		}

		public void RecalculateBounds() {
			var b = new Bounds();
			for (int i = 0; i < vertexCount; i++) {
				if (i == 0) b = new Bounds(m_Vertices[0], Vector3.zero);
				else b.Encapsulate(m_Vertices[i]);
			}
			bounds = b;
		}

		public void Clear() {
			m_Vertices = new Vector3[0]; m_UV = new Vector2[0];
			m_Colors = new Color32[0]; m_Triangles = new int[0];
			bounds = new Bounds();
		}
	}

	public sealed class MeshFilter : Component {
		[SerializeField] Mesh m_Mesh;
		public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
	}
}
