// Stand-in for UnityEngine.Bounds and Ray: axis-aligned boxes (grow, slab ray test) and rays.
using System;

namespace UnityEngine {
	[Serializable]
	public struct Bounds : IEquatable<Bounds> {
		public Vector3 center, extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max) {
			extents = (max - min) * 0.5f;
			center = min + extents;
		}

		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
		public void Encapsulate(Bounds bounds) { Encapsulate(bounds.center - bounds.extents); Encapsulate(bounds.center + bounds.extents); }

		public bool IntersectRay(Ray ray) => IntersectRay(ray, out float d);

		// Slab test. distance is where the ray enters the box (negative when the origin is already inside).
		public bool IntersectRay(Ray ray, out float distance) {
			Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-12f) {
					if (o[i] < lo[i] || o[i] > hi[i]) { distance = 0f; return false; }
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tmin) tmin = t1;
				if (t2 < tmax) tmax = t2;
			}
			if (tmax < tmin || tmax < 0f) { distance = 0f; return false; }
			distance = float.IsNegativeInfinity(tmin) ? 0f : tmin;
			return true;
		}


		/// <summary>
		/// This stub has no == or != operator, so b1 == b2 does not compile here. Unity's ==
		/// compares center and extents with Vector3's approximate ==.
		/// </summary>
		public bool Equals(Bounds other) => center.Equals(other.center) && extents.Equals(other.extents);
		public override bool Equals(object other) => other is Bounds b && Equals(b);
		public override int GetHashCode() => center.GetHashCode() ^ (extents.GetHashCode() << 2);
		public override string ToString() => "Center: " + center.ToString() + ", Extents: " + extents.ToString();
	}

	public struct Ray {
		Vector3 m_Origin, m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }


		public override string ToString() => "Origin: " + m_Origin.ToString() + ", Dir: " + m_Direction.ToString();
	}
}
