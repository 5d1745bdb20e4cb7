// Stand-in for UnityEngine.Physics, RaycastHit, Physics2D and RaycastHit2D: rays against the enabled colliders of
// active objects, nearest first; default masks skip the Ignore Raycast layer (2).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's RaycastHit, this one has no point or normal; callers get only the collider,
	/// distance and textureCoord.
	/// </summary>
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance;
		public Vector2 textureCoord;

		public Transform transform
		{
			get { return collider ? collider.transform : null; }
		}
	}

	/// <summary>
	/// Unity's RaycastHit2D also has point, normal and fraction; here only collider and distance
	/// exist.
	/// </summary>
	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public float distance;

		public Transform transform
		{
			get { return collider ? collider.transform : null; }
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		/// <summary>
		/// This is private here, while Unity's Physics.RaycastAll is public.
		/// </summary>
		static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			RaycastHit hit;
			foreach (var c in Object.FindObjectsOfType<Collider>())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out hit, maxDistance))
					hits.Add(hit);
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;

		static IEnumerable<Collider2D> Colliders(int layerMask)
		{
			return Object.FindObjectsOfType<Collider2D>().Where(c => c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		// Each 2D collider lies in the plane z = its transform's z; hits sorted by distance along the ray.
		static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit2D>();
			Vector3 dir = ray.direction.normalized;
			if (dir.z != 0f)
				foreach (var c in Colliders(layerMask))
				{
					float t = (c.transform.position.z - ray.origin.z) / dir.z;
					Vector3 p = ray.origin + dir * t;
					if (t >= 0f && t <= distance && c.OverlapPoint(p))
						hits.Add(new RaycastHit2D { collider = c, distance = t });
				}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit2D[] hits = GetRayIntersectionAll(ray, distance, layerMask);
			return hits.Length > 0 ? hits[0] : default(RaycastHit2D);
		}
	}
}
