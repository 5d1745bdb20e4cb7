// Stand-in for UnityEngine.JsonUtility: Unity's field rules (public or [SerializeField], nested [Serializable]
// classes, arrays and lists; no dictionaries or properties) through StandIn.Serializer.
using System;
using System.Text.Json;
using StandIn;

namespace UnityEngine {
	public static class JsonUtility {
		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : Serializer.Write(obj, prettyPrint);

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type) {
			if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
			var obj = Serializer.Create(type);
			FromJsonOverwrite(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite) {
			if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
			if (string.IsNullOrEmpty(json)) return;
			try { Serializer.Populate(objectToOverwrite, json, false); }
			catch (JsonException ex) { throw new ArgumentException("JSON parse error: " + ex.Message, ex); }
		}
	}
}
