// Stand-in for UnityEngine.JsonUtility: Unity's field rules (public or [SerializeField], nested [Serializable]
// classes, arrays and lists; no dictionaries or properties) through StandIn.Serializer.
using System;
using System.Text.Json;
using StandIn;

namespace UnityEngine {
	public static class JsonUtility {
		public static string ToJson(object obj) => obj == null ? "" : Serializer.Write(obj);

		public static T FromJson<T>(string json) {
			if (typeof(Object).IsAssignableFrom(typeof(T))) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
			if (string.IsNullOrEmpty(json)) return default;
			var obj = Serializer.Create(typeof(T));
			FromJsonOverwrite(json, obj);
			return (T)obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite) {
			if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
			if (string.IsNullOrEmpty(json)) return;
			try { Serializer.Populate(objectToOverwrite, json); }
			catch (JsonException ex) { throw new ArgumentException("JSON parse error: " + ex.Message, ex); }
		}
	}
}
