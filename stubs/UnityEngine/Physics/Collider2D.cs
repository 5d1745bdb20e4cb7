// Stand-in for UnityEngine.Collider2D, BoxCollider2D (with rounded edgeRadius) and CircleCollider2D: shapes in the
// object's XY plane; OverlapPoint ignores z.
using System;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;

		public virtual bool OverlapPoint(Vector2 point)
		{
			return false;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public float edgeRadius;

		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 l = transform.worldToLocalMatrix.MultiplyPoint3x4(new Vector3(point.x, point.y, transform.position.z));
			float dx = Math.Max(Math.Abs(l.x - offset.x) - size.x * 0.5f, 0f), dy = Math.Max(Math.Abs(l.y - offset.y) - size.y * 0.5f, 0f);
			return dx * dx + dy * dy <= edgeRadius * edgeRadius;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 c = transform.localToWorldMatrix.MultiplyPoint3x4(offset), s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)), dx = point.x - c.x, dy = point.y - c.y;
			return dx * dx + dy * dy <= r * r;
		}
	}
}
