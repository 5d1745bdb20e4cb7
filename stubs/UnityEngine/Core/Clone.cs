// Stand-in for Unity's object cloning behind Object.Instantiate: copies a hierarchy with its components' serialized fields
// (public or [SerializeField], not [NonSerialized]; every instance field for Full Inspector behaviours), deep-copies
// [Serializable] classes, arrays, lists and dictionaries, and remaps references that point inside the cloned hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal sealed class StandInClone
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object Skip = new object();
		static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new Dictionary<(Type, bool), FieldInfo[]>();
		readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		readonly List<(Component from, Component to)> pairs = new List<(Component, Component)>();

		internal static Object Clone(Object original, Transform parent, bool worldStays, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (!Object.Alive(parent)) parent = null;
			var c = new StandInClone();
			var source = original as GameObject ?? (original as Component)?.go;
			if ((object)source == null)
			{
				var t = original.GetType();
				Object copy;
				if (t.GetConstructor(Fields, null, Type.EmptyTypes, null) != null) copy = (Object)Activator.CreateInstance(t, true);
				else { copy = (Object)RuntimeHelpers.GetUninitializedObject(t); copy.StandInRegister(); }
				c.map[original] = copy;
				c.CopyFields(original, copy, true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			StandInLoop.BeginDefer();
			try
			{
				var root = c.Build(source, parent, worldStays);
				var rt = root.tf;
				if (parent == null && (object)source.tf.parentT != null) { rt.position = source.tf.position; rt.rotation = source.tf.rotation; }
				if (placed) { rt.position = position; rt.rotation = rotation; }
				root.name = source.name + "(Clone)";
				foreach (var p in c.pairs) c.CopyFields(p.from, p.to, IsFullInspector(p.from.GetType()));
			}
			finally { StandInLoop.EndDefer(); }
			return (Object)c.map[original];
		}

		GameObject Build(GameObject src, Transform parent, bool worldStays)
		{
			var go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			if (!src.activeSelf) go.SetActive(false);
			map[src] = go;
			var st = src.tf;
			if (st.GetType() != typeof(Transform)) go.AddComponentRaw(st.GetType());
			var tt = go.tf;
			map[st] = tt;
			pairs.Add((st, tt));
			tt.localPosition = st.localPosition;
			tt.localRotation = st.localRotation;
			tt.localScale = st.localScale;
			if (parent != null) tt.SetParent(parent, worldStays);
			foreach (var comp in src.components.ToArray())
			{
				if (comp is Transform || comp.destroyed && !(comp is StandInMissingScript)) continue;
				var cc = go.AddComponentRaw(comp.GetType());
				if (cc is Behaviour b) b.enabledFlag = ((Behaviour)comp).enabledFlag;
				map[comp] = cc;
				pairs.Add((comp, cc));
			}
			foreach (var child in st.children.ToArray()) Build(child.go, tt, false);
			return go;
		}

		static bool IsFullInspector(Type t)
		{
			for (; t != null; t = t.BaseType)
				if (t.IsGenericType && t.Namespace == "FullInspector" && t.Name == "BaseBehavior`1") return true;
			return false;
		}

		static bool IsCore(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
			|| t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType);

		static FieldInfo[] FieldsOf(Type t, bool all)
		{
			if (fieldCache.TryGetValue((t, all), out var r)) return r;
			var list = new List<FieldInfo>();
			foreach (var f in t.GetFields(Fields))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				if (!all && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
				bool skip = false;
				foreach (var a in f.GetCustomAttributes(true)) skip |= a.GetType().Name == "NotSerializedAttribute";
				if (!skip) list.Add(f);
			}
			return fieldCache[(t, all)] = list.ToArray();
		}

		void CopyFields(object from, object to, bool all)
		{
			for (var t = from.GetType(); t != null && !IsCore(t); t = t.BaseType)
				foreach (var f in FieldsOf(t, all))
				{
					var v = Copy(f.GetValue(from), all);
					if (v != Skip) f.SetValue(to, v);
				}
		}

		object Copy(object v, bool all)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Delegate || v is MemberInfo) return v;
			if (t.IsValueType)
			{
				if (t.Assembly == typeof(Object).Assembly || t.Namespace == "System") return v;
				CopyFields(v, v, all);
				return v;
			}
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Array a)
			{
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = r;
				for (int i = 0; i < a.Length; i++) r.SetValue(Keep(Copy(a.GetValue(i), all), a.GetValue(i)), i);
				return r;
			}
			bool plain = t.GetConstructor(Type.EmptyTypes) != null;
			// Unity does not serialize dictionaries, so its clones keep the field's initial value;
			// this stub deep-copies them.
			if (v is IDictionary d && plain)
			{
				var r = (IDictionary)Activator.CreateInstance(t);
				map[v] = r;
				foreach (DictionaryEntry e in d) r[Keep(Copy(e.Key, all), e.Key)] = Keep(Copy(e.Value, all), e.Value);
				return r;
			}
			if (v is IList l && t.IsGenericType && plain)
			{
				var r = (IList)Activator.CreateInstance(t);
				map[v] = r;
				foreach (var e in l) r.Add(Keep(Copy(e, all), e));
				return r;
			}
			// Other classes: [Serializable] ones are copied (Full Inspector: any but the runtime's own); else the clone keeps its own value.
			if (!t.IsDefined(typeof(SerializableAttribute), false) && (!all || (t.Namespace ?? "").StartsWith("System"))) return Skip;
			var n = t.GetConstructor(Fields, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			// Registering the copy before its fields keeps shared references and cycles as one
			// object, whereas Unity serializes plain [Serializable] classes by value and gives
			// each field its own copy.
			map[v] = n;
			CopyFields(v, n, all);
			return n;
		}

		static object Keep(object copy, object original) => copy == Skip ? original : copy;
	}
}
