// Stand-in for UnityEngine.RectTransform: a Transform with a rectangle from anchors, size delta and pivot inside the parent's rectangle.
using UnityEngine.EventSystems;

namespace UnityEngine {
	public sealed class RectTransform : Transform {
		[SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);
		// The point of the parent's rectangle that anchoredPosition is measured from.
		Vector2 AnchorReference {
			get {
				var p = ParentRect;
				return p.position + Vector2.Scale(p.size, m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot));
			}
		}

		public Rect rect {
			get {
				var size = Vector2.Scale(ParentRect.size, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
				return new Rect(-Vector2.Scale(m_Pivot, size), size);
			}
		}
		public Vector2 anchoredPosition {
			get { var p = localPosition; return new Vector2(p.x, p.y) - AnchorReference; }
			set { var p = AnchorReference + value; localPosition = new Vector3(p.x, p.y, localPosition.z); }
		}
		public Vector2 sizeDelta { get => m_SizeDelta; set => Set(ref m_SizeDelta, value); }
		public Vector2 anchorMin { get => m_AnchorMin; set => Set(ref m_AnchorMin, value); }
		public Vector2 anchorMax { get => m_AnchorMax; set => Set(ref m_AnchorMax, value); }
		public Vector2 pivot { get => m_Pivot; set => Set(ref m_Pivot, value); }
		public Vector2 offsetMin {
			get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
			set {
				var d = value - offsetMin;
				var p = anchoredPosition + Vector2.Scale(d, Vector2.one - m_Pivot);
				sizeDelta = m_SizeDelta - d;
				anchoredPosition = p;
			}
		}
		public Vector2 offsetMax {
			get => anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
			set {
				var d = value - offsetMax;
				var p = anchoredPosition + Vector2.Scale(d, m_Pivot);
				sizeDelta = m_SizeDelta + d;
				anchoredPosition = p;
			}
		}

		// Keeps anchoredPosition and tells the UI components on this object when the rectangle changed.
		void Set(ref Vector2 field, Vector2 value) {
			if (field == value) return;
			var p = anchoredPosition;
			field = value;
			anchoredPosition = p;
			// Only this object's own UI components hear of a change, and only through these
			// setters; in Unity, children whose rectangle follows a resized parent are told as
			// well.
			foreach (var b in GetComponents<UIBehaviour>()) b.StandInDimensionsChanged();
		}

		public void GetWorldCorners(Vector3[] fourCornersArray) {
			var r = rect;
			var m = localToWorldMatrix;
			fourCornersArray[0] = m.MultiplyPoint(new Vector3(r.xMin, r.yMin, 0f));
			fourCornersArray[1] = m.MultiplyPoint(new Vector3(r.xMin, r.yMax, 0f));
			fourCornersArray[2] = m.MultiplyPoint(new Vector3(r.xMax, r.yMax, 0f));
			fourCornersArray[3] = m.MultiplyPoint(new Vector3(r.xMax, r.yMin, 0f));
		}
	}
}
