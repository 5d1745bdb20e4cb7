// Stand-in for UnityEngine.EventSystems: UIBehaviour (base of the UI components), pointer click handling types.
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

	public class EventSystem : UIBehaviour {}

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
