// Stand-in for UnityEngine.EventSystems: UIBehaviour (base of the UI components), pointer click handling types, and the
// EventSystem, which clicks the pointer click handler that the pointer was pressed and released over.
namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour {
		protected virtual void Awake() {}
		protected virtual void OnEnable() {}
		protected virtual void OnDestroy() {}
		public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
		// Called by RectTransform when its size, anchors or pivot change.
		protected virtual void OnRectTransformDimensionsChange() {}
		internal void StandInDimensionsChanged() => OnRectTransformDimensionsChange();
	}

	public class EventSystem : UIBehaviour {
		GameObject pressed;

		// As Unity's input module: a press and release over the same handler's rectangle clicks it.
		protected virtual void Update() {
			if (Input.GetMouseButtonDown(0)) pressed = HandlerUnder(Input.mousePosition);
			if (!Input.GetMouseButtonUp(0)) return;
			var target = pressed;
			pressed = null;
			if (target && target == HandlerUnder(Input.mousePosition))
				foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(new PointerEventData(this));
		}

		// An active handler on a canvas whose rectangle on screen holds the point (the last found where several do): an
		// overlay canvas is in screen pixels, other canvases go through the main camera.
		static GameObject HandlerUnder(Vector3 point) {
			GameObject found = null;
			var corners = new Vector3[4];
			foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) {
				if (!(b is IPointerClickHandler) || !b.isActiveAndEnabled || !(b.transform is RectTransform rt)) continue;
				var canvas = b.GetComponentInParent<Canvas>();
				if (!canvas) continue;
				rt.GetWorldCorners(corners);
				var cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : Camera.main;
				Vector3 min = cam ? cam.WorldToScreenPoint(corners[0]) : corners[0], max = cam ? cam.WorldToScreenPoint(corners[2]) : corners[2];
				if (point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y) found = b.gameObject;
			}
			return found;
		}
	}

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) {}
	}

	public class PointerEventData : BaseEventData {
		public enum InputButton { Left = 0 }
		public InputButton button;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) {}
	}

	public interface IPointerClickHandler {
		void OnPointerClick(PointerEventData eventData);
	}
}
