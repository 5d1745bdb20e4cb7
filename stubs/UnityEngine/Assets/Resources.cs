// Stand-in for UnityEngine.Resources: loads assets from the project's Assets/Resources folder (JSON prefabs and
// assets, PNG textures, WAV/OGG clips, text) through StandIn.AssetLoader, which caches them per file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEngine {
	public sealed class Resources {
		public static Object Load(string path) => AssetLoader.Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)AssetLoader.Load(path, typeof(T));
		public static Object Load(string path, Type systemTypeInstance) => AssetLoader.Load(path, systemTypeInstance);
		public static Object[] FindObjectsOfTypeAll(Type type) => Array.FindAll(Object.StandInAll(), type.IsInstanceOfType);
		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Array.ConvertAll(FindObjectsOfTypeAll(typeof(T)), o => (T)o);

		// Loaded assets stay cached (as if still referenced), so the operation is complete at once.
		public static AsyncOperation UnloadUnusedAssets() {
			var op = new AsyncOperation();
			op.StandInComplete();
			return op;
		}
	}
}

namespace StandIn {
	internal static class AssetLoader {
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly HashSet<string> loading = new HashSet<string>();
		static readonly string[] anyExt = { "prefab.json", "asset.json", "png", "wav", "ogg", "anim.json", "controller.json", "txt", "json", "bytes" };
		static string root;

		internal static void StandInReset() {
			cache.Clear();
			loading.Clear();
			root = null;
		}

		// The Resources folder: $STANDIN_RESOURCES, else the first Assets/Resources found walking up from the program.
		internal static string ResourcesRoot {
			get {
				if (root != null) return root;
				var env = Environment.GetEnvironmentVariable("STANDIN_RESOURCES");
				if (!string.IsNullOrEmpty(env)) return root = env;
				// Only this one folder is searched, whereas Unity merges every folder named
				// Resources anywhere under Assets.
				for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent) {
					var r = Path.Combine(d.FullName, "Assets", "Resources");
					if (Directory.Exists(r)) return root = r;
				}
				return null;
			}
		}

		static string[] Extensions(Type t) {
			if (t == typeof(Object)) return anyExt;
			if (t == typeof(GameObject)) return new[] { "prefab.json" };
			if (typeof(Texture).IsAssignableFrom(t) || t == typeof(Sprite)) return new[] { "png" };
			if (t == typeof(AudioClip)) return new[] { "wav", "ogg" };
			if (t == typeof(AnimationClip)) return new[] { "anim.json" };
			if (t == typeof(TextAsset)) return new[] { "txt", "json", "bytes" };
			if (IsController(t)) return new[] { "controller.json", "asset.json" };
			return new[] { "asset.json" };
		}

		static bool IsController(Type t) {
			for (var b = t; b != null; b = b.BaseType) if (b.Name == "RuntimeAnimatorController") return true;
			return false;
		}

		// Unity semantics: a missing file or an asset of another type gives null.
		internal static Object Load(string path, Type type) {
			if (string.IsNullOrEmpty(path) || type == null) return null;
			path = path.Replace('\\', '/').Trim('/');
			foreach (var ext in Extensions(type)) {
				var file = FindFile(path + "." + ext);
				if (file == null) continue;
				var asset = Get(file, ext, type == typeof(Sprite));
				return type.IsInstanceOfType(asset) ? asset : null;
			}
			return null;
		}

		static string FindFile(string relative) {
			var dir = ResourcesRoot;
			if (dir == null) return null;
			var exact = Path.Combine(dir, relative);
			if (File.Exists(exact)) return exact;
			var parts = relative.Split('/');
			for (int i = 0; i < parts.Length && dir != null; i++) {
				var entries = i == parts.Length - 1 ? Directory.GetFiles(dir) : Directory.GetDirectories(dir);
				dir = Array.Find(entries, x => string.Equals(Path.GetFileName(x), parts[i], StringComparison.OrdinalIgnoreCase));
			}
			return dir;
		}

		static Object Get(string file, string ext, bool sprite) {
			var key = sprite ? file + "#sprite" : file;
			if (cache.TryGetValue(key, out var asset) && asset != null) return asset;
			if (!loading.Add(key)) {
				Debug.LogWarning("Resources: " + file + " refers to itself while loading");
				return null;
			}
			var name = Path.GetFileName(file);
			name = name.Substring(0, name.Length - ext.Length - 1);
			try {
				if (sprite) {
					var tex = (Texture2D)Get(file, ext, false);
					// Any PNG is wrapped as a Sprite on request, using the full rect, a centre
					// pivot and 100 pixels per unit; Unity gives null for a texture that was not
					// imported as a Sprite.
					asset = tex == null ? null : new Sprite(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100f);
				} else asset = Read(file, ext, name);
			} catch (Exception ex) {
				Debug.LogError("Resources: cannot load " + file + ": " + ex.Message);
				asset = null;
			} finally {
				loading.Remove(key);
			}
			if (asset == null) return null;
			if (string.IsNullOrEmpty(asset.name)) asset.name = name;
			return cache[key] = asset;
		}

		static Object Read(string file, string ext, string name) {
			switch (ext) {
				case "png": return new Texture2D(File.ReadAllBytes(file));
				case "wav": case "ogg": return new AudioClip(File.ReadAllBytes(file), ext);
				case "txt": case "json": case "bytes": return new TextAsset(File.ReadAllBytes(file));
			}
			using (var doc = JsonDocument.Parse(File.ReadAllText(file), Serializer.Options)) {
				var e = doc.RootElement;
				var ctx = new SerializerContext { AssetMode = true, Source = file };
				if (ext == "prefab.json") return BuildPrefab(e, name, ctx);
				Type type = ext == "anim.json" ? typeof(AnimationClip) : null;
				if (e.TryGetProperty("$type", out var tn) && (type = Serializer.FindType(tn.GetString())) == null) throw new ArgumentException("unknown $type " + tn.GetString());
				if (type == null && ext == "controller.json") type = Serializer.FindType("RuntimeAnimatorController");
				if (type == null) throw new ArgumentException("$type missing");
				var asset = CreateAsset(type, name);
				Serializer.PopulateObject(asset, e, ctx);
				ctx.ResolvePending();
				AfterLoad(asset);
				return asset;
			}
		}

		internal static Object CreateAsset(Type type, string name) {
			if (!typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) throw new ArgumentException(type.Name + " is not an asset type");
			var asset = (Object)Serializer.Create(type);
			if (name != null) asset.name = name;
			return asset;
		}

		// A ScriptableObject gets Awake and OnEnable once its fields are filled, as when Unity loads an asset.
		internal static void AfterLoad(Object asset) {
			if (!(asset is ScriptableObject)) return;
			StandInLoop.Call(asset, "Awake");
			StandInLoop.Call(asset, "OnEnable");
		}

		// Prefab: an inactive template hierarchy outside the scene; "$ref"s resolve once the whole tree exists.
		static GameObject BuildPrefab(JsonElement e, string name, SerializerContext ctx) {
			var root = GameObject.StandInCreateTemplate(e.TryGetProperty("name", out var n) ? n.GetString() : name);
			ctx.Root = root;
			try {
				BuildNode(root, e, ctx);
				ctx.ResolvePending();
			} catch {
				Object.DestroyImmediate(root);
				throw;
			}
			return root;
		}

		static void BuildNode(GameObject go, JsonElement e, SerializerContext ctx) {
			var tr = go.transform;
			if (e.TryGetProperty("tag", out var v)) go.tag = v.GetString();
			if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (e.TryGetProperty("position", out v)) tr.localPosition = (Vector3)Serializer.Read(v, typeof(Vector3), null, ctx, null);
			if (e.TryGetProperty("rotation", out v)) {
				if (v.GetArrayLength() == 4) tr.localRotation = (Quaternion)Serializer.Read(v, typeof(Quaternion), null, ctx, null);
				else tr.localEulerAngles = (Vector3)Serializer.Read(v, typeof(Vector3), null, ctx, null);
			}
			if (e.TryGetProperty("scale", out v)) tr.localScale = (Vector3)Serializer.Read(v, typeof(Vector3), null, ctx, null);
			if (e.TryGetProperty("components", out v)) {
				var made = new HashSet<Component>();
				foreach (var c in v.EnumerateArray()) {
					var typeName = c.TryGetProperty("$type", out var tn) ? tn.GetString() : null;
					var type = Serializer.FindType(typeName);
					if (type == null || !typeof(Component).IsAssignableFrom(type)) {
						Debug.LogWarning("StandIn: unknown component type " + typeName + " in " + ctx.Source);
						go.AddComponentRaw(typeof(StandInMissingScript));
						continue;
					}
					var existing = go.GetComponent(type);
					var component = existing != null && existing.GetType() == type && !made.Contains(existing) ? existing : go.AddComponent(type);
					made.Add(component);
					Serializer.PopulateObject(component, c, ctx);
				}
			}
			if (e.TryGetProperty("children", out v)) {
				foreach (var c in v.EnumerateArray()) {
					var child = new GameObject(c.TryGetProperty("name", out var n) ? n.GetString() : "GameObject");
					child.transform.SetParent(tr, false);
					BuildNode(child, c, ctx);
				}
			}
			if (e.TryGetProperty("active", out v) && v.GetBoolean() != go.activeSelf) go.SetActive(v.GetBoolean());
		}
	}
}
