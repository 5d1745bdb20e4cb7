// Stand-in for UnityEngine.UI.VertexHelper: collects UI vertices and triangles and fills a Mesh with them.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class VertexHelper {
		readonly List<Vector3> m_Positions = new List<Vector3>();
		readonly List<Color32> m_Colors = new List<Color32>();
		readonly List<Vector2> m_Uv0s = new List<Vector2>();
		readonly List<int> m_Indices = new List<int>();

		public void Clear() { m_Positions.Clear(); m_Colors.Clear(); m_Uv0s.Clear(); m_Indices.Clear(); }

		public void AddVert(Vector3 position, Color32 color, Vector2 uv0) {
			m_Positions.Add(position); m_Colors.Add(color); m_Uv0s.Add(uv0);
		}

		public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }

		/// <summary>
		/// Sets only vertices, colours, the first UV set and triangles; Unity's also fills normals,
		/// tangents and further UV sets.
		/// </summary>
		public void FillMesh(Mesh mesh) {
			mesh.Clear();
			if (m_Positions.Count >= 65000) throw new ArgumentException("Mesh can not have more than 65000 vertices");
			mesh.vertices = m_Positions.ToArray();
			mesh.colors32 = m_Colors.ToArray();
			mesh.uv = m_Uv0s.ToArray();
			mesh.triangles = m_Indices.ToArray();
			mesh.RecalculateBounds();
		}
	}
}
