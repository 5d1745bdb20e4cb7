// Stand-in for UnityEngine.Object and HideFlags: instance ids, names, null once destroyed, Destroy (queued to the end of
// the frame), DestroyImmediate, Instantiate (clones a hierarchy and its serialized fields), FindObject(s)OfType, DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int serial;
		// Every object not yet destroyed, in creation order.
		internal static readonly SortedDictionary<int, Object> all = new SortedDictionary<int, Object>();
		internal int serialId;
		internal bool destroyed;
		string objName = "";
		public HideFlags hideFlags;

		public Object() { StandInRegister(); }

		internal void StandInRegister() { serialId = ++serial; all[serialId] = this; }

		internal static void StandInReset() { serial = 0; all.Clear(); }

		// All live objects (scene objects, templates, assets) for Resources.FindObjectsOfTypeAll.
		internal static Object[] StandInAll() { var r = new Object[all.Count]; all.Values.CopyTo(r, 0); return r; }

		public string name
		{
			get { return this is Component c && (object)c.go != null ? c.go.objName : objName; }
			set { if (this is Component c && (object)c.go != null) c.go.objName = value; else objName = value; }
		}

		/// <summary>
		/// Every id here is negative, loaded assets included; in Unity, objects loaded from assets
		/// have positive instance ids and only objects made at run time have negative ones.
		/// </summary>
		public int GetInstanceID() => -serialId;
		public override int GetHashCode() => serialId;
		public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;
		public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

		internal static bool Alive(Object o) => (object)o != null && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null) return !Alive(b);
			if ((object)b == null) return !Alive(a);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (Alive(obj)) StandInLoop.QueueDestroy(obj, t); }
		public static void DestroyObject(Object obj) => Destroy(obj, 0f);
		public static void DestroyImmediate(Object obj) => StandInLoop.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.go;
			if (!Alive(go)) return;
			if ((object)go.tf.parentT != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			go.sceneHandle = SceneManager.DontDestroyHandle;
		}

		public static Object Instantiate(Object original) => StandInClone.Clone(original, null, true, false, default, default);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => StandInClone.Clone(original, null, true, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		// Objects in the scene: active GameObjects (not prefab templates) and their components, plus loaded non-scene objects.
		internal static bool InScene(Object o) => o is GameObject g ? g.live : o is Component c ? (object)c.go != null && c.go.live : !o.destroyed;

		public static Object[] FindObjectsOfType(Type type)
		{
			var r = new List<Object>();
			foreach (var o in all.Values) if (type.IsInstanceOfType(o) && InScene(o)) r.Add(o);
			return r.ToArray();
		}
		public static Object FindObjectOfType(Type type)
		{
			foreach (var o in all.Values) if (type.IsInstanceOfType(o) && InScene(o)) return o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	}
}
