using UnityEngine;

namespace Beldero.Utils
{
	public static class RectColorExtensions
	{
		// Equal colours, allowing for float rounding.
		public static bool SameAs(this Color a, Color b)
		{
			return Mathf.Approximately(a.r, b.r) && Mathf.Approximately(a.g, b.g)
				&& Mathf.Approximately(a.b, b.b) && Mathf.Approximately(a.a, b.a);
		}

		// The smallest rect holding both.
		public static Rect Encapsulate(this Rect a, Rect b)
		{
			return Rect.MinMaxRect(Mathf.Min(a.xMin, b.xMin), Mathf.Min(a.yMin, b.yMin),
				Mathf.Max(a.xMax, b.xMax), Mathf.Max(a.yMax, b.yMax));
		}
	}
}
