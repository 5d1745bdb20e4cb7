// Stand-in for Unity's player loop: message dispatch by reflection (Awake, OnEnable, Start, FixedUpdate, OnMouseDown, Update,
// LateUpdate, OnGUI, OnDisable, OnDestroy, SendMessage), activation, coroutines, the end-of-frame Destroy queue and one frame
// in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class StandInLoop
	{
		const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
		static readonly List<List<Component>> deferred = new List<List<Component>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
		static bool endPhase;

		internal static void StandInReset()
		{
			deferred.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			endPhase = false;
		}

		internal static void Frame()
		{
			Time.StandInAdvance();
			SceneManager.StandInApplyPending();
			foreach (var m in Snapshot<MonoBehaviour>())
				if (!m.started && m.enabledState && !m.destroyed)
				{
					m.started = true;
					if (Call(m, "Start") is IEnumerator e && !m.destroyed && m.go.live) StartCoroutine(m, e);
				}
			// Exactly one FixedUpdate pass runs per frame here, whereas Unity runs FixedUpdate
			// zero or more times per frame to keep pace with Time.fixedDeltaTime.
			Each("FixedUpdate");
			foreach (var c in Snapshot<Component>())
				if (!c.destroyed && c.go != null && c.go.live && (!(c is Behaviour b) || b.enabledState))
					try { c.StandInTick(); } catch (Exception e) { Debug.LogException(e); }
			SendMouseEvents();
			Each("Update");
			RunCoroutines(false);
			Each("LateUpdate");
			// OnGUI is called once per frame here, whereas Unity calls it several times per frame,
			// at least once for layout and once for each GUI event such as repaint.
			Each("OnGUI");
			RunCoroutines(true);
			for (int i = 0; i < destroyQueue.Count;)
			{
				if (destroyQueue[i].due > Time.now + 1e-7) { i++; continue; }
				var o = destroyQueue[i].obj;
				destroyQueue.RemoveAt(i);
				DestroyNow(o);
			}
			Input.StandInEndFrame();
		}

		// Unity's mouse events: when button 0 goes down, OnMouseDown goes to the object whose collider is under the pointer,
		// raycast from the main camera.
		static void SendMouseEvents()
		{
			var cam = Camera.main;
			// Only OnMouseDown on button 0 is sent here; Unity also sends OnMouseUp,
			// OnMouseUpAsButton, OnMouseDrag, OnMouseEnter, OnMouseOver and OnMouseExit.
			if (!Input.GetMouseButtonDown(0) || !cam) return;
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			var hit2D = Physics2D.GetRayIntersection(ray);
			GameObject target = Physics.Raycast(ray, out var hit) ? hit.collider.gameObject : hit2D.collider ? hit2D.collider.gameObject : null;
			if (target) target.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
		}

		internal static List<T> Snapshot<T>() where T : Object
		{
			var r = new List<T>();
			foreach (var o in Object.all.Values) if (o is T t) r.Add(t);
			return r;
		}

		static void Each(string message)
		{
			foreach (var m in Snapshot<MonoBehaviour>())
				if (!m.destroyed && m.started && m.enabledState) Call(m, message);
		}

		// Message methods are found by name on the type or its bases, at any access level.
		static MethodInfo Find(Type type, string name, bool withArg)
		{
			if (methodCache.TryGetValue((type, name, withArg), out var found)) return found;
			for (var t = type; found == null && t != null && t != typeof(Behaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
				foreach (var m in t.GetMethods(Methods))
				{
					int n = m.Name == name && !m.IsGenericMethodDefinition ? m.GetParameters().Length : 9;
					if (n > 1) continue;
					if (found == null || (n == 1) == withArg) found = m;
				}
			return methodCache[(type, name, withArg)] = found;
		}

		internal static object Call(Object target, string name) { object r = null; Invoke(target, name, null, false, ref r); return r; }
		internal static bool Send(Object target, string name, object value, bool withArg) { object r = null; return Invoke(target, name, value, withArg && value != null, ref r); }

		static bool Invoke(Object target, string name, object value, bool withArg, ref object result)
		{
			var m = Find(target.GetType(), name, withArg);
			if (m == null) return false;
			var ps = m.GetParameters();
			try
			{
				result = m.Invoke(target, ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}

		// Awake/OnEnable: at once, or (while a scene or a clone is being built) when the outermost build ends.
		internal static void BeginDefer() => deferred.Add(new List<Component>());
		internal static void EndDefer()
		{
			var list = deferred[deferred.Count - 1];
			deferred.RemoveAt(deferred.Count - 1);
			if (deferred.Count > 0) deferred[deferred.Count - 1].AddRange(list);
			else foreach (var c in list) Activate(c);
		}

		internal static void Wake(Component c)
		{
			if (!c.go.live) return;
			if (deferred.Count > 0) deferred[deferred.Count - 1].Add(c);
			else Activate(c);
		}

		static void Activate(Component c)
		{
			if (!(c is Behaviour b) || b.destroyed || !b.go.live) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
				if (b.destroyed || !b.go.live) return;
			}
			if (b.enabledFlag && !b.enabledState)
			{
				b.enabledState = true;
				Call(b, "OnEnable");
			}
		}

		static void Deactivate(Component c)
		{
			if (c is Behaviour b && b.enabledState)
			{
				b.enabledState = false;
				Call(b, "OnDisable");
			}
			if (c is MonoBehaviour m) StopCoroutines(m);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.destroyed || !b.awoken || !b.go.live || b.enabledFlag == b.enabledState) return;
			b.enabledState = b.enabledFlag;
			Call(b, b.enabledFlag ? "OnEnable" : "OnDisable");
		}

		// After SetActive, a parent change or a template flag change: run Awake/OnEnable or OnDisable where activeInHierarchy changed.
		internal static void Refresh(GameObject g)
		{
			bool now = g.activeInHierarchy;
			if (g.destroyed || now == g.live) return;
			g.live = now;
			foreach (var c in g.components.ToArray())
				if (!c.destroyed) { if (now) Wake(c); else Deactivate(c); }
			foreach (var t in g.tf.children.ToArray()) Refresh(t.go);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.go.live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour m)
		{
			foreach (var co in coroutines) if (ReferenceEquals(co.owner, m)) co.done = true;
		}

		static void Advance(Coroutine co)
		{
			object y;
			try
			{
				if (co.done || !co.routine.MoveNext()) { Finished(co); return; }
				y = co.routine.Current;
			}
			catch (Exception e) { Debug.LogException(e); Finished(co); return; }
			co.wait = null;
			co.until = 0;
			co.endOfFrame = y is WaitForEndOfFrame;
			co.frame = co.endOfFrame && !endPhase ? Time.frameCount : Time.frameCount + 1;
			if (y is WaitForSeconds w) co.until = Time.now + w.seconds;
			else if (y is Coroutine || y is AsyncOperation) co.wait = y;
			else if (y is IEnumerator e) co.wait = StartCoroutine(co.owner, e);
		}

		// A coroutine waiting for one that just ended goes on at once, as in Unity.
		static void Finished(Coroutine co)
		{
			co.done = true;
			foreach (var p in coroutines.ToArray())
				if (ReferenceEquals(p.wait, co) && !p.done && !p.owner.destroyed && p.owner.go.live) Advance(p);
		}

		static void RunCoroutines(bool eof)
		{
			endPhase = eof;
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.live) { co.done = true; continue; }
				if (co.endOfFrame != eof || Time.frameCount < co.frame || Time.now + 1e-7 < co.until) continue;
				if (co.wait is Coroutine c ? c.done : !(co.wait is AsyncOperation a) || a.isDone) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
			endPhase = false;
		}

		internal static void QueueDestroy(Object o, float t) => destroyQueue.Add((o, Time.now + t));

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			if (o is GameObject g)
			{
				var nodes = new List<GameObject>();
				Gather(g.tf, nodes);
				foreach (var n in nodes)
					if (n.live)
					{
						n.live = false;
						foreach (var c in n.components.ToArray()) if (!c.destroyed) Deactivate(c);
					}
				foreach (var n in nodes) foreach (var c in n.components.ToArray()) if (!c.destroyed) Dispose(c);
				g.tf.parentT?.children.Remove(g.tf);
				g.tf.parentT = null;
				foreach (var n in nodes) { foreach (var c in n.components) Mark(c); Mark(n); }
				return;
			}
			if (o is Component comp)
			{
				Deactivate(comp);
				Dispose(comp);
				comp.go.components.Remove(comp);
			}
			else if (o is ScriptableObject) { Call(o, "OnDisable"); Call(o, "OnDestroy"); }
			Mark(o);
		}

		static void Gather(Transform t, List<GameObject> into)
		{
			into.Add(t.go);
			foreach (var c in t.children) Gather(c, into);
		}

		static void Dispose(Component c)
		{
			if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
			try { c.StandInOnDestroy(); } catch (Exception e) { Debug.LogException(e); }
		}

		static void Mark(Object o)
		{
			o.destroyed = true;
			Object.all.Remove(o.serialId);
			if (o is MonoBehaviour m) StopCoroutines(m);
		}
	}
}
