// Stand-in for UnityEngine.GameObject and SendMessageOptions: components, active state, tag, layer, Find by
// name or path, tags, SendMessage; prefab templates (outside the scene) for the asset loader.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tf;
		internal bool live, template;
		internal int sceneHandle;
		bool activeFlag = true;

		public GameObject(string name)
		{
			this.name = name;
			sceneHandle = SceneManager.StandInTargetHandle;
			tf = new Transform { go = this };
			components.Add(tf);
			live = true;
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var t in components) AddComponent(t);
		}

		// A prefab template (and everything under it) is not in the scene: no messages, not found, not ticked.
		internal static GameObject StandInCreateTemplate(string name)
		{
			var g = new GameObject(name) { template = true, live = false, sceneHandle = 0 };
			return g;
		}

		public Transform transform => tf;
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf => activeFlag;
		public bool activeInHierarchy => !destroyed && activeFlag && ((object)tf.parentT == null ? !template : tf.parentT.go.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			activeFlag = value;
			StandInLoop.Refresh(this);
		}


		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && !r.m_Type0.IsAbstract && typeof(Component).IsAssignableFrom(r.m_Type0) && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			return AddComponentRaw(componentType);
		}

		internal Component AddComponentRaw(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == tf.GetType() || !tf.GetType().IsAssignableFrom(type)) return tf;
				var n = (Transform)Activator.CreateInstance(type, true);
				n.go = this;
				n.StandInTakeOver(tf);
				tf.destroyed = true;
				all.Remove(tf.serialId);
				components[0] = tf = n;
				return n;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			StandInLoop.Wake(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => Cast<T>(Collect(typeof(T), 0, true, false));
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => First(Collect(type, 1, includeInactive, true));
		public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Cast<T>(Collect(typeof(T), 1, includeInactive, false));
		public Component GetComponentInParent(Type type) => First(Collect(type, -1, false, true));
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

		static Component First(List<Component> l) => l.Count > 0 ? l[0] : null;
		static T[] Cast<T>(List<Component> l) => l.ConvertAll(c => (T)(object)c).ToArray();

		// direction 0: this object only, 1: this and descendants (pre-order), -1: this and ancestors.
		List<Component> Collect(Type type, int direction, bool includeInactive, bool first, List<Component> into = null)
		{
			into = into ?? new List<Component>();
			if (direction == 0 || includeInactive || activeInHierarchy)
				foreach (var c in components)
				{
					if (!type.IsInstanceOfType(c)) continue;
					into.Add(c);
					if (first) return into;
				}
			if (direction > 0)
				foreach (var child in tf.children) { child.go.Collect(type, 1, includeInactive, first, into); if (first && into.Count > 0) break; }
			else if (direction < 0 && (object)tf.parentT != null) tf.parentT.go.Collect(type, -1, includeInactive, first, into);
			return into;
		}

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		bool Deliver(string methodName, object value)
		{
			if (!live) return false;
			bool any = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) any |= StandInLoop.Send(c, methodName, value, true);
			return any;
		}

		/// <summary>
		/// Only live is checked, so inactive objects are found too; Unity's Find returns active
		/// GameObjects only.
		/// </summary>
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			var parts = name.Trim('/').Split(new[] { '/' }, 2);
			foreach (var o in all.Values)
			{
				if (!(o is GameObject g) || !g.live || g.name != parts[0] || (rooted && (object)g.tf.parentT != null)) continue;
				var t = parts.Length == 1 ? g.tf : g.tf.Find(parts[1]);
				if ((object)t != null && t.go.live) return t.go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		/// <summary>
		/// Unity returns only an active object and throws for a tag that is not defined; this stub
		/// returns the first live object with the tag, active or not, and null for an unknown tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var o in all.Values) if (o is GameObject g && g.live && g.tag == tag) return g;
			return null;
		}
	}
}
