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

		public bool CompareTag(string tag) => go.tag == tag;
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public Component GetComponentInParent(Type type) => go.GetComponentInParent(type);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, parameter, options);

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
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in StandInLoop.coroutines) if (c.owner == this && c.routine == routine) c.done = true; }
		public void StopAllCoroutines() => StandInLoop.StopCoroutines(this);
		public static void print(object message) => Debug.Log(message);
	}
}
