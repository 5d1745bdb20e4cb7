// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, MeshCollider and Cloth (enabled only): world bounds
// from the transform and ray hits (box in its own space, sphere, mesh triangles, else the world bounds).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>
		/// The box is computed from the transform even when the collider is disabled or its
		/// GameObject is inactive. Unity reports an empty box in those cases.
		/// </summary>
		public Bounds bounds
		{
			get { return StandInWorldBounds(); }
		}

		internal virtual Bounds StandInWorldBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}

		internal static Bounds StandInTransformBounds(Matrix4x4 m, Vector3 min, Vector3 max)
		{
			var b = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
			return b;
		}

		// Slab test; t is along d from o; a ray starting inside does not hit (Unity's rule for colliders).
		internal static bool StandInRayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			bool ok = Slab(o.x, d.x, min.x, max.x, ref near, ref far) & Slab(o.y, d.y, min.y, max.y, ref near, ref far)
				& Slab(o.z, d.z, min.z, max.z, ref near, ref far);
			t = near;
			return ok && near <= far && near >= 0f;
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (d == 0f)
				return o >= min && o <= max;
			float t0 = (min - o) / d, t1 = (max - o) / d;
			near = Math.Max(near, Math.Min(t0, t1));
			far = Math.Min(far, Math.Max(t0, t1));
			return true;
		}

		internal virtual bool StandInHit(Ray ray, out float distance, out Vector2 uv)
		{
			uv = Vector2.zero;
			Bounds b = bounds;
			return StandInRayBox(ray.origin, ray.direction, b.min, b.max, out distance);
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			float d;
			Vector2 uv;
			if (!enabled || !gameObject.activeInHierarchy || !StandInHit(ray, out d, out uv) || float.IsNaN(d) || d > maxDistance)
				return false;
			// Only collider, distance and textureCoord are filled, and point and normal stay
			// default. Unity's Collider.Raycast also sets the hit point and the surface normal.
			hitInfo.collider = this;
			hitInfo.distance = d;
			hitInfo.textureCoord = uv;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds StandInWorldBounds()
		{
			return StandInTransformBounds(transform.localToWorldMatrix, center - size * 0.5f, center + size * 0.5f);
		}

		internal override bool StandInHit(Ray ray, out float distance, out Vector2 uv)
		{
			uv = Vector2.zero;
			Matrix4x4 w2l = transform.worldToLocalMatrix;
			return StandInRayBox(w2l.MultiplyPoint3x4(ray.origin), w2l.MultiplyVector(ray.direction), center - size * 0.5f, center + size * 0.5f, out distance);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override Bounds StandInWorldBounds()
		{
			return new Bounds(transform.localToWorldMatrix.MultiplyPoint3x4(center), Vector3.one * (2f * WorldRadius));
		}

		internal override bool StandInHit(Ray ray, out float distance, out Vector2 uv)
		{
			uv = Vector2.zero;
			Vector3 oc = ray.origin - transform.localToWorldMatrix.MultiplyPoint3x4(center);
			float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - r * r, disc = b * b - c;
			distance = -b - MathF.Sqrt(Math.Max(disc, 0f));
			return c > 0f && disc >= 0f && distance >= 0f;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		/// <summary>
		/// This stub falls back to the MeshFilter's mesh, and after that to the bare transform
		/// position. In Unity, a MeshCollider with no sharedMesh has no shape.
		/// </summary>
		Mesh StandInMesh
		{
			get
			{
				if (sharedMesh)
					return sharedMesh;
				var filter = GetComponent<MeshFilter>();
				return filter ? filter.sharedMesh : null;
			}
		}

		internal override Bounds StandInWorldBounds()
		{
			Mesh mesh = StandInMesh;
			if (!mesh)
				return base.StandInWorldBounds();
			Bounds b = mesh.bounds;
			return StandInTransformBounds(transform.localToWorldMatrix, b.min, b.max);
		}

		// Nearest triangle hit (both faces) in the mesh's space; uv interpolated from Mesh.uv when present.
		internal override bool StandInHit(Ray ray, out float distance, out Vector2 uv)
		{
			Mesh mesh = StandInMesh;
			uv = Vector2.zero;
			distance = float.PositiveInfinity;
			if (!mesh)
				return base.StandInHit(ray, out distance, out uv);
			Matrix4x4 w2l = transform.worldToLocalMatrix;
			Vector3 o = w2l.MultiplyPoint3x4(ray.origin), d = w2l.MultiplyVector(ray.direction);
			Vector3[] v = mesh.vertices;
			Vector2[] uvs = mesh.uv;
			int[] tri = mesh.triangles;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a, p = Vector3.Cross(d, e2);
				float det = Vector3.Dot(e1, p);
				if (det == 0f)
					continue;
				Vector3 s = o - a, q = Vector3.Cross(s, e1);
				float bu = Vector3.Dot(s, p) / det, bv = Vector3.Dot(d, q) / det, t = Vector3.Dot(e2, q) / det;
				// Back faces count as hits here. Unity's raycasts skip the back faces of mesh
				// colliders unless Physics.queriesHitBackfaces is set.
				if (bu < 0f || bv < 0f || bu + bv > 1f || t < 0f || t >= distance)
					continue;
				distance = t;
				if (uvs != null && uvs.Length == v.Length)
					uv = uvs[tri[i]] * (1f - bu - bv) + uvs[tri[i + 1]] * bu + uvs[tri[i + 2]] * bv;
			}
			return distance < float.PositiveInfinity;
		}
	}

	public class Cloth : Component
	{
		public bool enabled = true;
	}
}
