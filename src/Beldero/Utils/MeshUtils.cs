/*
 * Builds a single bounding box in the caller's chosen space from meshes, skinned meshes, sprites
 * and UI rects. Each public overload turns its component into points and a matrix, then hands them
 * to Add, which maps every point into the box.
 */
using UnityEngine;

namespace Beldero.Utils
{
	// Grows `bounds` (in the space `matrix` maps world points to) by a component's geometry;
	// `count` is the number of pieces taken in, and `bounds` starts afresh while it is 0.
	public static class MeshUtils
	{
		public static void UpdateBounds(MeshFilter filter, Matrix4x4 matrix,
			ref Bounds bounds, ref int count, bool use_verts)
		{
			// The object's local-to-world matrix applies first, then the caller's matrix.
			UpdateBounds(filter.sharedMesh, matrix * filter.transform.localToWorldMatrix,
				ref bounds, ref count, use_verts, null);
		}

		// submesh < 0: the whole mesh.
		public static void UpdateBounds(SkinnedMeshRenderer skin, Matrix4x4 matrix,
			ref Bounds bounds, ref int count, bool use_verts, int submesh)
		{
			Mesh mesh = skin.sharedMesh;
			UpdateBounds(mesh, matrix * skin.transform.localToWorldMatrix, ref bounds, ref count,
				use_verts, (mesh && submesh >= 0) ? mesh.GetTriangles(submesh) : null);
		}

		public static void UpdateBounds(SpriteRenderer sprite, Matrix4x4 matrix,
			ref Bounds bounds, ref int count, bool use_verts)
		{
			if(!sprite.sprite) { return; }
			Add(matrix * sprite.transform.localToWorldMatrix, Corners(sprite.sprite.bounds),
				null, ref bounds, ref count);
		}

		public static void UpdateBounds(RectTransform rtfm, Matrix4x4 matrix,
			ref Bounds bounds, ref int count)
		{
			var corners = new Vector3[4];
			rtfm.GetWorldCorners(corners);
			Add(matrix, corners, null, ref bounds, ref count);
		}

		private static void UpdateBounds(Mesh mesh, Matrix4x4 matrix,
			ref Bounds bounds, ref int count, bool use_verts, int[] indices)
		{
			if(!mesh) { return; }
			// A submesh's index list forces the per-vertex path, because mesh.bounds covers the
			// whole mesh. Otherwise use_verts chooses between the exact vertices and the eight
			// corners of those bounds.
			if(use_verts || indices != null)
			{
				Add(matrix, mesh.vertices, indices, ref bounds, ref count);
			}
			else
			{
				Add(matrix, Corners(mesh.bounds), null, ref bounds, ref count);
			}
		}

		private static Vector3[] Corners(Bounds b)
		{
			Vector3 min = b.min, max = b.max;
			var corners = new Vector3[8];
			for(int i = 0; i < 8; i++)
			{
				// Bits 0, 1 and 2 of i pick max or min on x, y and z; for example, i = 5 takes
				// max.x, min.y and max.z.
				corners[i] = new Vector3((i & 1) != 0 ? max.x : min.x,
					(i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
			}
			return corners;
		}

		private static void Add(Matrix4x4 matrix, Vector3[] points, int[] indices,
			ref Bounds bounds, ref int count)
		{
			int n = (indices != null) ? indices.Length : points.Length;
			if(n == 0) { return; }
			for(int i = 0; i < n; i++)
			{
				Vector3 p = matrix.MultiplyPoint3x4(points[(indices != null) ? indices[i] : i]);
				// Only the first point of the first piece replaces bounds, so whatever bounds held
				// before is dropped.
				if(i == 0 && count == 0) { bounds = new Bounds(p, Vector3.zero); }
				else { bounds.Encapsulate(p); }
			}
			// Rises once per piece rather than per point; an empty piece returns early and leaves
			// count as it was.
			count++;
		}
	}
}
