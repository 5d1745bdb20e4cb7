// Stand-in for UnityEngine.Collider2D and BoxCollider2D (with rounded edgeRadius): shapes in the object's XY plane;
// OverlapPoint ignores z.
using System;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;

		public abstract bool OverlapPoint(Vector2 point);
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
}
