// Stand-in for Unity's serialization: JSON text <-> object fields by reflection, for JsonUtility (Unity rules)
// and for the asset/prefab loader (asset mode: any field by name, settable properties, dictionaries, "$type",
// "$ref" to objects inside the prefab being built and "$res" to assets loaded through Resources).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn {
	internal sealed class SerializerContext {
		public bool AssetMode;
		public GameObject Root;
		public string Source;
		public readonly List<Action> Pending = new List<Action>();

		public void ResolvePending() {
			foreach (var action in Pending) action();
			Pending.Clear();
		}
	}

	internal static class Serializer {
		internal static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, bool), MemberInfo> members = new Dictionary<(Type, string, bool), MemberInfo>();
		static readonly Dictionary<Type, List<FieldInfo>> unityFields = new Dictionary<Type, List<FieldInfo>>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly HashSet<string> coreBases = new HashSet<string> { "Object", "Component", "Behaviour", "MonoBehaviour", "ScriptableObject" };

		// Fills target's members from a JSON object text. Refs ("$ref") resolve against ctx.Root once all is read.
		internal static void Populate(object target, string json) {
			using (var doc = JsonDocument.Parse(json, Options)) {
				var ctx = new SerializerContext();
				PopulateObject(target, doc.RootElement, ctx);
				ctx.ResolvePending();
			}
		}

		internal static void PopulateObject(object target, JsonElement obj, SerializerContext ctx) {
			if (obj.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON object expected for " + target.GetType().Name);
			var type = target.GetType();
			foreach (var p in obj.EnumerateObject()) {
				if (p.Name.StartsWith("$")) continue;
				var member = FindMember(type, p.Name, ctx.AssetMode);
				if (member == null) {
					if (ctx.AssetMode) Debug.LogWarning("StandIn: no member " + type.Name + "." + p.Name + " in " + ctx.Source);
					continue;
				}
				var field = member as FieldInfo;
				var prop = member as PropertyInfo;
				var memberType = field != null ? field.FieldType : prop.PropertyType;
				object current = field != null ? field.GetValue(target) : (prop.CanRead ? prop.GetValue(target) : null);
				Action<object> set = v => { if (field != null) field.SetValue(target, v); else prop.SetValue(target, v); };
				try { set(Read(p.Value, memberType, current, ctx, set)); }
				catch (Exception ex) {
					if (ctx.AssetMode) Debug.LogWarning("StandIn: cannot read " + type.Name + "." + p.Name + " in " + ctx.Source + ": " + (ex.InnerException ?? ex).Message);
				}
			}
		}

		// Reads one JSON value as type t. current: the value already there (nested objects are filled in place).
		// late: called with a "$ref" target once the prefab is built.
		internal static object Read(JsonElement e, Type t, object current, SerializerContext ctx, Action<object> late) {
			var under = Nullable.GetUnderlyingType(t);
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType && under == null ? Activator.CreateInstance(t) : null;
			if (under != null) t = under;
			if (typeof(Object).IsAssignableFrom(t)) return ReadReference(e, t, current, ctx, late);
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.GetBoolean();
			if (t.IsEnum) return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, e.GetInt64()) : Enum.Parse(t, e.GetString(), true);
			if (t == typeof(char)) { var s = e.ValueKind == JsonValueKind.String ? e.GetString() : null; return s != null && s.Length > 0 ? s[0] : (char)e.GetInt32(); }
			if (t.IsPrimitive || t == typeof(decimal)) {
				if (e.ValueKind == JsonValueKind.String) return Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture);
				if (e.ValueKind != JsonValueKind.Number) throw new FormatException("number expected for " + t.Name);
				return Convert.ChangeType(e.TryGetInt64(out var l) ? (object)l : e.GetDouble(), t, CultureInfo.InvariantCulture);
			}
			if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$type", out var tn) && ctx.AssetMode) {
				var concrete = FindType(tn.GetString());
				if (concrete == null || !t.IsAssignableFrom(concrete)) throw new ArgumentException("type " + tn.GetString() + " is not a " + t.Name);
				if (current == null || current.GetType() != concrete) current = null;
				t = concrete;
			}
			if (t.IsArray) {
				var elementType = t.GetElementType();
				var arr = Array.CreateInstance(elementType, e.GetArrayLength());
				int i = 0;
				foreach (var item in e.EnumerateArray()) {
					int at = i++;
					arr.SetValue(Read(item, elementType, null, ctx, v => arr.SetValue(v, at)), at);
				}
				return arr;
			}
			var dictType = GenericOf(t, typeof(IDictionary<,>));
			// Unity never serializes dictionaries, but in asset mode this fills one from a JSON
			// object or from an array of {"key","value"} pairs; JsonUtility mode keeps the current
			// value.
			if (dictType != null) return ctx.AssetMode ? ReadDictionary(e, t, dictType.GetGenericArguments(), ctx) : current;
			var listType = GenericOf(t, typeof(IList<>)) ?? (t.IsInterface ? GenericOf(t, typeof(IEnumerable<>)) : null);
			if (listType != null) {
				var elementType = listType.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(t.IsInterface ? typeof(List<>).MakeGenericType(elementType) : t);
				foreach (var item in e.EnumerateArray()) {
					int at = list.Count;
					list.Add(Read(item, elementType, null, ctx, v => list[at] = v));
				}
				return list;
			}
			if (e.ValueKind == JsonValueKind.Array && t.IsValueType) return ConstructFromNumbers(e, t);
			if (e.ValueKind != JsonValueKind.Object) throw new FormatException("JSON " + e.ValueKind + " cannot fill " + t.Name);
			var target = current != null && !t.IsValueType ? current : (current ?? Create(t));
			PopulateObject(target, e, ctx);
			return target;
		}

		/// <summary>
		/// Unity's own asset files are YAML and refer to objects by fileID and guid. Here a
		/// reference is a Resources path string, {"$res": path}, {"$ref": a path below the prefab
		/// root, set once the prefab is built}, or an inline {"$type": ...} object created as a new
		/// asset.
		/// </summary>
		static object ReadReference(JsonElement e, Type t, object current, SerializerContext ctx, Action<object> late) {
			if (e.ValueKind == JsonValueKind.String) return Resources.Load(e.GetString(), t);
			if (e.ValueKind != JsonValueKind.Object) throw new FormatException("object reference expected for " + t.Name);
			Type wanted = t;
			if (e.TryGetProperty("$type", out var tn)) {
				wanted = FindType(tn.GetString());
				if (wanted == null || !t.IsAssignableFrom(wanted)) throw new ArgumentException("type " + tn.GetString() + " is not a " + t.Name);
			}
			if (e.TryGetProperty("$res", out var res)) return Resources.Load(res.GetString(), wanted);
			if (e.TryGetProperty("$ref", out var rf)) {
				string path = rf.GetString();
				var source = ctx.Source;
				ctx.Pending.Add(() => late?.Invoke(ResolveRef(ctx.Root, path, wanted, source)));
				return null;
			}
			if (e.TryGetProperty("instanceID", out _)) return current;
			if (ctx.AssetMode && tn.ValueKind == JsonValueKind.String) {
				var asset = AssetLoader.CreateAsset(wanted, null);
				PopulateObject(asset, e, ctx);
				AssetLoader.AfterLoad(asset);
				return asset;
			}
			throw new FormatException("object reference needs $ref, $res or $type");
		}

		static object ResolveRef(GameObject root, string path, Type type, string source) {
			var tr = root == null ? null : path == "" ? root.transform : root.transform.Find(path);
			if (tr == null) {
				Debug.LogWarning("StandIn: $ref \"" + path + "\" not found in " + source);
				return null;
			}
			if (type.IsAssignableFrom(typeof(GameObject))) return tr.gameObject;
			return tr.GetComponent(type);
		}

		static object ReadDictionary(JsonElement e, Type t, Type[] kv, SerializerContext ctx) {
			var dict = (IDictionary)Activator.CreateInstance(t.IsInterface ? typeof(Dictionary<,>).MakeGenericType(kv) : t);
			if (e.ValueKind == JsonValueKind.Array) {
				foreach (var pair in e.EnumerateArray()) {
					var key = Read(pair.GetProperty("key"), kv[0], null, ctx, null);
					dict[key] = Read(pair.GetProperty("value"), kv[1], null, ctx, v => dict[key] = v);
				}
				return dict;
			}
			foreach (var p in e.EnumerateObject()) {
				object key = kv[0] == typeof(string) ? p.Name : kv[0].IsEnum ? Enum.Parse(kv[0], p.Name, true)
					: Convert.ChangeType(p.Name, kv[0], CultureInfo.InvariantCulture);
				dict[key] = Read(p.Value, kv[1], null, ctx, v => dict[key] = v);
			}
			return dict;
		}

		// [1,2,3] -> the struct's constructor taking that many numbers (Vector2/3/4, Quaternion, Color, Color32, Rect).
		static object ConstructFromNumbers(JsonElement e, Type t) {
			int n = e.GetArrayLength();
			foreach (var ctor in t.GetConstructors()) {
				var ps = ctor.GetParameters();
				if (ps.Length != n || !Array.TrueForAll(ps, p => p.ParameterType.IsPrimitive)) continue;
				var args = new object[n];
				int i = 0;
				foreach (var item in e.EnumerateArray()) { args[i] = Convert.ChangeType(item.GetDouble(), ps[i].ParameterType, CultureInfo.InvariantCulture); i++; }
				return ctor.Invoke(args);
			}
			throw new FormatException(t.Name + " has no constructor taking " + n + " numbers");
		}

		internal static object Create(Type t) {
			if (t.IsValueType || t.GetConstructor(Declared, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		static Type GenericOf(Type t, Type generic) {
			if (t.IsGenericType && t.GetGenericTypeDefinition() == generic) return t;
			foreach (var i in t.GetInterfaces()) if (i.IsGenericType && i.GetGenericTypeDefinition() == generic) return i;
			return null;
		}

		static bool IsBuiltinStruct(Type t) => t.IsValueType && t.Namespace == "UnityEngine" && !t.IsEnum && !t.IsPrimitive;

		// Asset mode: any instance field by name (derived first), else a property with a setter.
		// JsonUtility mode: Unity's serialized fields only (and the named members of UnityEngine structs).
		static MemberInfo FindMember(Type type, string name, bool assetMode) {
			var key = (type, name, assetMode);
			if (members.TryGetValue(key, out var found)) return found;
			if (assetMode) {
				for (var b = type; b != null && found == null; b = b.BaseType) found = b.GetField(name, Declared);
			} else {
				found = UnityFields(type).Find(f => f.Name == name);
			}
			// In asset mode any instance field, public or private, readonly or not, and any
			// settable property can be filled, whereas Unity's serializer only fills serializable
			// fields.
			if (found == null && (assetMode || IsBuiltinStruct(type))) {
				for (var b = type; b != null && found == null; b = b.BaseType) {
					var p = b.GetProperty(name, Declared);
					if (p != null && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0) found = p;
				}
			}
			return members[key] = found;
		}

		internal static List<FieldInfo> UnityFields(Type type) {
			if (unityFields.TryGetValue(type, out var list)) return list;
			list = new List<FieldInfo>();
			var chain = new List<Type>();
			for (var b = type; b != null && b != typeof(object) && !(b.Namespace == "UnityEngine" && coreBases.Contains(b.Name)); b = b.BaseType) chain.Insert(0, b);
			foreach (var b in chain) {
				foreach (var f in b.GetFields(Declared)) {
					if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || !IsUnitySerializable(f.FieldType)) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
				}
			}
			return unityFields[type] = list;
		}

		static bool IsUnitySerializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsBuiltinStruct(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
			return IsElement(t) && t.IsSerializable && !t.IsAbstract && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static bool IsElement(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && (t.IsPrimitive || t.IsEnum || t == typeof(string)
			|| typeof(Object).IsAssignableFrom(t) || IsBuiltinStruct(t) || (t.IsSerializable && !t.IsAbstract && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)));

		// "$type" names: full name, UnityEngine.<name>, or a plain/nested type name, in any loaded assembly.
		internal static Type FindType(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			if (types.TryGetValue(name, out var t)) return t;
			var asms = AppDomain.CurrentDomain.GetAssemblies();
			foreach (var candidate in new[] { name, "UnityEngine." + name })
				foreach (var asm in asms)
					if (t == null) t = asm.GetType(candidate);
			foreach (var asm in asms) {
				var an = asm.GetName().Name;
				if (t != null) break;
				if (an == "System" || an.StartsWith("System.") || an.StartsWith("Microsoft.") || an == "mscorlib" || an == "netstandard") continue;
				Type[] all;
				try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { all = ex.Types; }
				foreach (var c in all) if (c != null && (c.Name == name || c.FullName?.Replace('+', '.') == name)) { t = c; break; }
			}
			if (t != null) types[name] = t;
			return t;
		}

		// JsonUtility.ToJson: Unity's serialized fields; enums as numbers; object references as {"instanceID":n}.
		internal static string Write(object obj) {
			var stream = new MemoryStream();
			using (var w = new Utf8JsonWriter(stream)) WriteBody(w, obj);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void WriteBody(Utf8JsonWriter w, object obj) {
			w.WriteStartObject();
			var type = obj.GetType();
			if (IsBuiltinStruct(type) && UnityFields(type).Count == 0) {
				foreach (var ctor in type.GetConstructors()) {
					var ps = ctor.GetParameters();
					if (ps.Length < 4 || !Array.TrueForAll(ps, p => p.ParameterType.IsPrimitive)) continue;
					foreach (var p in ps) {
						w.WritePropertyName(p.Name);
						var m = FindMember(type, p.Name, false);
						WriteValue(w, m is PropertyInfo pi ? pi.GetValue(obj) : ((FieldInfo)m).GetValue(obj), p.ParameterType);
					}
					break;
				}
			}
			foreach (var f in UnityFields(type)) {
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(obj), f.FieldType);
			}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type t) {
			if (typeof(Object).IsAssignableFrom(t)) {
				w.WriteStartObject();
				w.WriteNumber("instanceID", v is Object o && o != null ? o.GetInstanceID() : 0);
				w.WriteEndObject();
			} else if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
			else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
			else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (t == typeof(float) || t == typeof(double)) {
				double d = Convert.ToDouble(v);
				if (double.IsFinite(d)) { if (t == typeof(float)) w.WriteNumberValue((float)v); else w.WriteNumberValue(d); }
				else w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
			} else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToDecimal(v));
			else if (t.IsArray || v is IList || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var elementType = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				w.WriteStartArray();
				if (v != null) foreach (var item in (IEnumerable)v) WriteValue(w, item, elementType);
				w.WriteEndArray();
			} else if (v == null) {
				w.WriteStartObject();
				w.WriteEndObject();
			} else WriteBody(w, v);
		}
	}
}
