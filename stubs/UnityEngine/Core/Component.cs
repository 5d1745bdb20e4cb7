// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the owner GameObject, component lookups, enabled with
// OnEnable/OnDisable, coroutines; engine components advance their state in StandInTick once per frame; missing scripts.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go?.tf;
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);

		// Called each frame (after Start, before Update) while the GameObject is active (and a Behaviour enabled).
		internal virtual void StandInTick() { }
		// Called when the component or its GameObject is destroyed, after OnDestroy.
		internal virtual void StandInOnDestroy() { }
	}

	// A component whose script is missing (an unknown type in an asset): it stays on its GameObject and reads as null.
	sealed class StandInMissingScript : Component { public StandInMissingScript() { destroyed = true; all.Remove(serialId); } }

	public class Behaviour : Component
	{
		internal bool enabledFlag = true, awoken, enabledState;

		public bool enabled
		{
			get { return enabledFlag; }
			set { if (enabledFlag != value) { enabledFlag = value; StandInLoop.EnabledChanged(this); } }
		}
		public bool isActiveAndEnabled => enabledState;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) => StandInLoop.StartCoroutine(this, routine);
	}
}
