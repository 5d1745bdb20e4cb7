/*
 * Extension and static helpers for Unity transforms, components, meshes and materials. The matrix
 * helpers map points between a transform's local space, its parent and another object. The bounds,
 * enable, layer and tag helpers recurse over a transform's children. The WalkHierarchy overloads
 * do an explicit stack or queue traversal, and path lookup, FindPartial and the generic component
 * walks are built on top of them. The rest covers component get-or-add and cloning, material
 * copying, destroy-and-null disposal, a sprite hit test against a texture's alpha, and the
 * on-screen pixel size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Beldero.Utils
{    
	/// <summary>
	/// Tag your MonoBehaviour-derived class for instantiate.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class MonoBehaviourSingletonAttribute : System.Attribute 
	{
		public bool OnlyActive{ get; set; }
		public bool AutoCreate{ get; set; }
        public bool DontDestroyOnLoad { get; set; }

        /// <summary>
        /// Sets defaults for class attribute value
        /// </summary>
        /// <param name="only_active">Whether singleton instances should only be searched for active instances</param>
        /// <param name="auto_create">Whether to automatically create singleton instances in PlayMode</param>
        /// <param name="dont_destroy_on_load">Whether singleton instance should assign Object.DontDestroyOnLoad</param>
		public MonoBehaviourSingletonAttribute(bool only_active = false, 
			bool auto_create = false, 
            bool dont_destroy_on_load = false)
		{
			// Stores the flags as given, but outside Play Mode the next block forces auto-creation
			// and DontDestroyOnLoad off, so only OnlyActive survives in the editor.
			OnlyActive = only_active;
			AutoCreate = auto_create;
            DontDestroyOnLoad = dont_destroy_on_load;
            if (!Application.isPlaying)
            {
                AutoCreate = false;
                DontDestroyOnLoad = false;
            }
        }
    }

	public static class ObjectUtils
	{
		public static Matrix4x4 LocalToParentMatrix(this Transform tfm)
		{
			return Matrix4x4.TRS(tfm.localPosition,
                tfm.localRotation, tfm.localScale);
		}

		public static Matrix4x4 ParentToLocalMatrix(this Transform tfm)
		{
			return tfm.LocalToParentMatrix().inverse;
		}

		/// <summary>
		/// The result carries points from tfm's local space into other's local space. A null or
		/// destroyed other falls back to world space.
		/// </summary>
		public static Matrix4x4 LocalToObjectMatrix(this Transform tfm, Transform other)
		{
			if(!other) 
			{ 
				return tfm.localToWorldMatrix; 
			}
			else
			{
				return other.worldToLocalMatrix * tfm.localToWorldMatrix;
			}
		}

		/// <summary>
		/// This is the inverse direction of LocalToObjectMatrix: points go from other's local space
		/// (or world space, if other is missing) into tfm's local space.
		/// </summary>
		public static Matrix4x4 ObjectToLocalMatrix(this Transform tfm, Transform other)
		{
			if(!other) 
			{ 
				return tfm.worldToLocalMatrix; 
			}
			else 
			{
				return tfm.worldToLocalMatrix * other.localToWorldMatrix;
			}
		}

		public static int UpdateBounds(this Transform tfm, ref Bounds bounds, 
            bool use_verts = true, bool include_self = true)
		{
			int count = 0;
			// This overload supplies tfm's own world-to-local matrix as the transform passed to
			// MeshUtils, and returns how many items were folded into the bounds.
			UpdateBounds(tfm, tfm.worldToLocalMatrix,
                ref bounds, ref count, use_verts, include_self);
			return count;
		}

		public static int UpdateBounds(this Transform tfm, Matrix4x4 matrix, 
            ref Bounds bounds, bool use_verts = true, bool include_self = true)
		{
			int count = 0;
			UpdateBounds(tfm, matrix, ref bounds,
                ref count, use_verts, include_self);
			return count;
		}

		/// <summary>
		/// Grows bounds and count in place, so a caller can accumulate across several roots by
		/// reusing the same refs. Children are recursed with include_self left at its default of
		/// true, so include_self only controls whether tfm's own geometry is added.
		/// </summary>
		public static void UpdateBounds(this Transform tfm, Matrix4x4 matrix,
            ref Bounds bounds, ref int count, bool use_verts = true,
            bool include_self = true)
		{
			if(include_self)
			{
				var renderer = tfm.GetComponent<Renderer>();
				// The branches follow renderer type. A MeshRenderer contributes only if a
				// MeshFilter is present, skinned and sprite renderers go straight to MeshUtils,
				// and with none of these the RectTransform rectangle is used.
				if(renderer as MeshRenderer)
				{
					MeshFilter meshFilter = tfm.GetComponent<MeshFilter>();
					if(meshFilter)
					{
						MeshUtils.UpdateBounds(meshFilter,
                            matrix, ref bounds, ref count, use_verts);
					}
				}
				else
				if(renderer as SkinnedMeshRenderer)
				{
					MeshUtils.UpdateBounds(renderer as SkinnedMeshRenderer,
                        matrix, ref bounds, ref count, use_verts, -1);
				}
				else
				if(renderer as SpriteRenderer)
				{
					MeshUtils.UpdateBounds(renderer as SpriteRenderer,
                        matrix, ref bounds, ref count, use_verts);
				}
				else 
				{
					var rectTransform = tfm.GetComponent<RectTransform>();
					if(rectTransform)
					{
						MeshUtils.UpdateBounds(rectTransform,
                            matrix, ref bounds, ref count);
					}
				}
			}

			for (int i = 0; i < tfm.childCount; i++)
			{
				UpdateBounds(tfm.GetChild(i), matrix, ref bounds,
                    ref count, use_verts);
			}
		}

		/// <summary>
		/// Each of renderer, collider and particle emission is a separate enabled flag, and none of
		/// them is a Behaviour. That is why the nonbehaviors and behaviors switches are independent
		/// and both are needed to toggle everything.
		/// </summary>
		public static void EnableAllComponents(this GameObject obj,
            bool state, bool recursive = false,
            bool nonbehaviors = true, bool behaviors = true)
		{
			if(nonbehaviors)
			{
				var renderer = obj.GetComponent<Renderer>();
				if(renderer) { renderer.enabled = state; }

				var collider = obj.GetComponent<Collider>();
				if(collider) { collider.enabled = state; }

				var particleSystem = obj.GetComponent<ParticleSystem>();
				if(particleSystem) 
				{ 
					var emission = particleSystem.emission;
					emission.enabled = state; 
				}
			}

			if(behaviors)
			{
				var behaviours = obj.GetComponents<Behaviour>();
				foreach (var b in behaviours)
				{
					if(b) { b.enabled = state; }
				}
			}

			// When recursive is set, the same switches are passed down, so every descendant is
			// toggled the same way.
			if (!recursive) { return; }
			Transform tfm = obj.transform;

			int child_count = tfm.childCount;
			for (int i = 0; i < child_count; i++)
			{
				EnableAllComponents(tfm.GetChild(i).gameObject,
                    state, recursive, nonbehaviors, behaviors);
			}
		}

		/// <summary>
		/// Reparents only when needed, then resets the local position, rotation and scale. The
		/// object ends up at the parent's origin, with the parent's orientation and scale.
		/// </summary>
		public static void ResetToParent(this Transform tfm, Transform parent)
		{
			if(tfm.parent != parent)
			{
				tfm.parent = parent;
			}

			tfm.localPosition = Vector3.zero;
			tfm.localRotation = Quaternion.identity;
			tfm.localScale = Vector3.one;
		}

		/// <summary>
		/// Stops at the first transform holding a T for which action returns true, and returns it,
		/// or null. With all_components, every T on a transform is offered, not just the first.
		/// </summary>
		public static Transform WalkHierarchy<T>(this Transform tfm,
            Func<T, bool> action, bool depth_first = true,
            bool all_components = false) where T : Component
		{
			return WalkHierarchy(tfm, (_tfm) =>
				{
					if(all_components)
					{
						var comps = _tfm.GetComponents<T>();
						if(comps == null) { return false; }
						for (int i = 0; i < comps.Length; i++)
						{ 
							T comp = comps[i];
							if(comp && action(comp)) { return true; }
						}
					}
					else
					{
						var comp = _tfm.GetComponent<T>();
						if(comp && action(comp)) { return true; }
					}
					return false;
				}, depth_first);
		}

		/// <summary>
		/// The start transform is visited first and action picks the result. With children A and B
		/// and a grandchild A1 under A, depth-first visits root, A, A1, B, and breadth-first visits
		/// root, A, B, A1.
		/// </summary>
		public static Transform WalkHierarchy(this Transform tfm,
            Func<Transform, bool> action, bool depth_first = true)
		{
			if(depth_first)
			{
				var stack = new Stack<Transform>();
				stack.Push(tfm);
				while(stack.Count != 0) 
				{
					tfm = stack.Pop();
					if(action.Invoke(tfm)) { return tfm; }
					// Children are pushed in reverse so that child 0 is popped first, which keeps
					// depth-first order in sibling order.
					for(int i = (tfm.childCount - 1); i != -1 ; i-- )
					{
						stack.Push(tfm.GetChild(i));
					}
				}
			}
			else
			{
				var queue = new Queue<Transform>();
				queue.Enqueue(tfm);
				while(queue.Count != 0) 
				{
					tfm = queue.Dequeue();
					if(action.Invoke(tfm)) { return tfm; }
					for(int i = 0; i < tfm.childCount; i++)
					{
						queue.Enqueue(tfm.GetChild(i));
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike the Func overloads, this one never stops early: action runs on every matching
		/// component in the whole subtree.
		/// </summary>
		public static void WalkHierarchy<T>(this Transform tfm,
            Action<T> action, bool depth_first = true,
            bool all_components = false) where T : Component
		{
			WalkHierarchy(tfm, (_tfm) =>
				{
					if(all_components)
					{
						T[] comps = _tfm.GetComponents<T>();
						if(comps == null) { return; }
						for (int i = 0; i < comps.Length; i++)
						{ 
							T comp = comps[i];
							if(comp) { action(comp); }
						}
					}
					else
					{
						T comp = _tfm.GetComponent<T>();
						if(comp) { action(comp); }
					}
				}, depth_first);
		}

		public static void WalkHierarchy(this Transform tfm,
            Action<Transform> action, bool depth_first = true)
		{
			if(depth_first)
			{
				var stack = new Stack<Transform>();
				stack.Push(tfm);
				while(stack.Count != 0) 
				{
					tfm = stack.Pop();
					action(tfm);
					for(int i = (tfm.childCount - 1); i != -1; i-- )
					{
						stack.Push(tfm.GetChild(i));
					}
				}
				return;
			}
			{
				var queue = new Queue<Transform>();
				queue.Enqueue(tfm);
				while(queue.Count != 0) 
				{
					tfm = queue.Dequeue();
					action(tfm);
					for(int i = 0; i < tfm.childCount; i++)
					{
						queue.Enqueue(tfm.GetChild(i));
					}
				}
			}
		}

		/// <summary>
		/// The name is resolved once with LayerMask.NameToLayer, and the int overload then applies
		/// it to tfm and every descendant.
		/// </summary>
		public static void RecursiveSetLayer(this Transform tfm, string layer_name)
		{
			RecursiveSetLayer(tfm, LayerMask.NameToLayer(layer_name));
		}

		public static void RecursiveSetLayer(this Transform tfm, int layer)
		{
			tfm.gameObject.layer = layer;
			int child_count = tfm.childCount;
			for (int i = 0; i < child_count; i++)
			{
				RecursiveSetLayer(tfm.GetChild(i), layer);
			}
		}

		public static void RecursiveSetTag(this Transform tfm, string tag)
		{
			tfm.tag = tag;
			int child_count = tfm.childCount;
			for (int i = 0; i < child_count; i++)
			{
				RecursiveSetTag(tfm.GetChild(i), tag);
			}
		}

		/// <summary>
		/// Builds a slash-separated path of names from just below root down to tfm. For R/A/B,
		/// B.HierarchyPath(R) is "A/B" and B.HierarchyPath() is "R/A/B", since the walk then ends
		/// at the null parent. Returns "" when tfm is root and null if root is not an ancestor.
		/// </summary>
		public static string HierarchyPath(this Transform tfm, Transform root = null)
		{
			if(tfm == root) { return ""; }
			string path = tfm.name;
			while(true)
			{
				tfm = tfm.parent;
				if(tfm == root) { return path; }
				if(!tfm) { return null; }
				path = tfm.name + "/" + path;
			}
		}

		/// <summary>
		/// Returns the first descendant, breadth-first by default and never tfm itself, whose name
		/// contains part. If part contains "/", the descendant's path is matched instead.
		/// </summary>
		public static Transform FindPartial(this Transform tfm, string part,
            bool depth_first = false)
		{
			bool is_path = part.Contains("/");
			return tfm.WalkHierarchy((_tfm) =>
				{
					if(_tfm == tfm) { return false; }
					// The path is taken relative to tfm.parent, so it starts with tfm's own name,
					// and a trailing "/" is added. Under Body, the child Arm gives "Body/Arm/",
					// which matches a part such as "Arm/".
					return ((is_path) ? (_tfm.HierarchyPath(tfm.parent) + "/")
                        : _tfm.name).Contains(part);
				}, depth_first);
		}

		/// <summary>
		/// Climbs the parent chain and reports whether parent is found on it. With checkSelf, tfm
		/// itself also counts.
		/// </summary>
		public static bool HasParent(this Transform tfm,
            Transform parent, bool checkSelf = false)
		{
			if(checkSelf && tfm == parent) { return true; }
			do
			{
				tfm = tfm.parent;
				if(tfm == parent) { return true; }
			}
			while(tfm);
			return false;
		}

		public static bool IsSelectedHierarchy(
			this Transform tfm, bool checkSelf = true)
		{
			return false;
		}

		public static T EnsureComponent<T>(this Component c)
			where T : Component
		{
			return c.gameObject.EnsureComponent<T>();
		}

		/// <summary>
		/// Returns the existing T on the object, or adds one if there is none.
		/// </summary>
		public static T EnsureComponent<T>(this GameObject gameObj)
			where T : Component
		{
			T result = gameObj.GetComponent<T>();
			if(!result) { result = gameObj.AddComponent<T>(); }
			return result;
		}

		/// <summary>
		/// Adds new components to dst rather than reusing existing ones. Mesh, bones and material
		/// are assigned as shared references, so both objects point at the same assets.
		/// </summary>
		public static void CloneMeshAndRenderer(GameObject src, GameObject dst)
		{
			var src_skin = src.GetComponent<SkinnedMeshRenderer>();
			if(src_skin)
			{
				var dst_skin = dst.AddComponent<SkinnedMeshRenderer>();
				dst_skin.rootBone = src_skin.rootBone;
				dst_skin.bones = src_skin.bones;
				dst_skin.quality = src_skin.quality;
				dst_skin.updateWhenOffscreen = src_skin.updateWhenOffscreen;
				dst_skin.sharedMesh = src_skin.sharedMesh;
			}
			else
			{
				// Without a skinned renderer, src is expected to have a MeshFilter, whose mesh is
				// shared into a new MeshFilter plus MeshRenderer.
				var src_filter = src.GetComponent<MeshFilter>();
				var dst_filter = dst.AddComponent<MeshFilter>();
				dst_filter.sharedMesh = src_filter.sharedMesh;

				dst.AddComponent<MeshRenderer>();
			}

			// By now dst holds whichever renderer was added above, and the shadow, light probe and
			// material settings are copied onto it.
			var src_r = src.GetComponent<Renderer>();
			var dst_r = dst.GetComponent<Renderer>();
			
			dst_r.shadowCastingMode = src_r.shadowCastingMode;
			dst_r.receiveShadows = src_r.receiveShadows;
			dst_r.lightProbeUsage = src_r.lightProbeUsage;
			dst_r.sharedMaterial = src_r.sharedMaterial;
		}

		/// <summary>
		/// With no dst, a new Material is made from src. The render queue is copied only when
		/// positive.
		/// </summary>
		public static Material CopyMaterial(Material src, Material dst = null)
		{
			if(!dst) { dst = new Material(src); }
			dst.shader = src.shader;
			dst.CopyPropertiesFromMaterial(src);

			if(src.renderQueue > 0) { dst.renderQueue = src.renderQueue; }

			// Every keyword on dst is cleared first, so afterwards dst has exactly src's keyword
			// set and none left over from before.
			foreach (string kw in dst.shaderKeywords)
			{
				dst.DisableKeyword(kw);
			}

			foreach (string kw in src.shaderKeywords)
			{
				dst.EnableKeyword(kw);
			}
			return dst;
		}

		/// <summary>
		/// A SkinnedMeshRenderer takes precedence over a MeshFilter. Returns null if the object has
		/// neither. SetMesh uses the same order.
		/// </summary>
		public static Mesh GetMesh(GameObject gameObj)
		{
			SkinnedMeshRenderer s = gameObj.GetComponent<SkinnedMeshRenderer>();
			if(s) { return s.sharedMesh; }
			MeshFilter f = gameObj.GetComponent<MeshFilter>();
			if(f) { return f.sharedMesh; }
			return null;
		}

		public static void SetMesh(GameObject gameObj, Mesh mesh)
		{
			SkinnedMeshRenderer s = gameObj.GetComponent<SkinnedMeshRenderer>();
			if(s) { s.sharedMesh = mesh; return; }

			MeshFilter f = gameObj.GetComponent<MeshFilter>();
			if(!f) { return; }
			f.sharedMesh = mesh;
		}

		/// <summary>
		/// Destroys only live objects and swallows any exception. Destroy is deferred by Unity, so
		/// the object stays usable until the end of the frame.
		/// </summary>
		public static void TryDestroy(UnityEngine.Object obj)
		{
			try
			{
				if(obj) { GameObject.Destroy(obj); }
			}
			catch{}
		}

		/// <summary>
		/// Each Dispose overload returns null so a caller can write field = Dispose(field). This
		/// overload destroys the transform's whole GameObject.
		/// </summary>
		public static Transform Dispose(Transform tfm)
		{
			if(!tfm) { return null; }
			TryDestroy(tfm.gameObject);
			return null;
		}

		public static GameObject Dispose(GameObject gameObj)
		{
			TryDestroy(gameObj); return null;
		}

		public static Mesh Dispose(Mesh mesh)
		{
			TryDestroy(mesh); return null;
		}

		public static RenderTexture Dispose(RenderTexture tex)
		{
			// The render texture is released before it is destroyed.
			if(tex) { tex.Release(); }
			TryDestroy(tex); return null;
		}

		public static Texture2D Dispose(Texture2D tex)
		{
			TryDestroy(tex); return null;
		}

		public static Texture Dispose(Texture tex)
		{
			TryDestroy(tex); return null;
		}

		public static Material Dispose(Material mat)
		{
			TryDestroy(mat); return null;
		}

		/// <summary>
		/// Checks Behaviour, Renderer, Collider, ParticleSystem emission, Cloth and LODGroup in
		/// that order. Any other component type counts as enabled. With checkGameObj, an object
		/// that is inactive in the hierarchy reports false.
		/// </summary>
		public static bool IsComponentEnabled(Component component,
            bool checkGameObj = false)
		{
			if(!component) { return false; }
			if(checkGameObj && !component.gameObject.activeInHierarchy)
			{
				return false;
			}

			var behav = (component as Behaviour);
			if(behav) { return behav.enabled; }

			var renderer = (component as Renderer);
			if(renderer) { return renderer.enabled; }

			var collider = (component as Collider);
			if(collider) { return collider.enabled; }

			var particles = (component as ParticleSystem);
			if(particles) { return particles.emission.enabled; }

			var cloth = (component as Cloth);
			if(cloth) { return cloth.enabled; }

			var lod = (component as LODGroup);
			if(lod) { return lod.enabled; }
			return true;
		}

		/// <summary>
		/// Mirrors IsComponentEnabled's type order. Types with no enabled flag are left unchanged.
		/// </summary>
		public static void SetComponentEnabled(
			Component component, bool enabled)
		{
			if(!component) { return; }
			var behav = (component as Behaviour);
			if(behav) { behav.enabled = enabled; return; }

			var renderer = (component as Renderer);
			if(renderer) { renderer.enabled = enabled; return; }

			var collider = (component as Collider);
			if(collider) { collider.enabled = enabled; return; }

			var particles = (component as ParticleSystem);
			if(particles)
			{
				var emission = particles.emission;
				emission.enabled = enabled;
				return;
			}

			var cloth = (component as Cloth);
			if(cloth) { cloth.enabled = enabled; return; }

			var lod = (component as LODGroup);
			if(lod) { lod.enabled = enabled; return; }
		}

		public static bool DetectSpriteCollision(
			Transform transform, float alpha, Camera cam = null)
		{
			return DetectSpriteCollision(transform, alpha,
                Input.mousePosition, cam);
		}

		public static bool DetectSpriteCollision(
			Transform transform, float alpha,
            Vector3 screen_pos, Camera cam = null)
		{
			// Falls back to Camera.main, and takes the whole clip range as the raycast distance.
			// get_bounds is true, so the bounds are read from the object itself.
			if(!cam) { cam = Camera.main; }
			Ray ray = cam.ScreenPointToRay(screen_pos);
			float distance = cam.farClipPlane - cam.nearClipPlane;
			return DetectSpriteCollision(
				transform, alpha, ray, distance, new Bounds(), true);
		}

		/// <summary>
		/// Reports whether ray hits the object's sprite. The hit test uses the ray origin's x/y
		/// within the bounds, refined by a MeshCollider raycast if one exists. The texture's alpha
		/// is tested only when alpha is zero or more.
		/// </summary>
		public static bool DetectSpriteCollision(
			Transform transform, float alpha, Ray ray,
            float distance, Bounds bounds, bool get_bounds = false)
		{
			if(!transform.gameObject.activeInHierarchy)
			{
				return false;
			}

			Ray ray_world = ray;
			Ray ray_local = ray;
			Matrix4x4 wtl = transform.worldToLocalMatrix;
			ray_local.origin = wtl.MultiplyPoint(ray_local.origin);
			ray_local.direction = wtl.MultiplyVector(ray_local.direction);

			Vector2 tcoord;

			Collider collider =
                transform.GetComponent<Collider>();
			Renderer renderer_ =
                transform.GetComponent<Renderer>();

			// A mesh's bounds are in local space, so they are paired with the local ray. Renderer
			// and collider bounds are in world space, so they use the world ray. Without
			// get_bounds, the caller's bounds are taken as local.
			if(get_bounds)
			{
				var mesh = GetMesh(transform.gameObject);
				if(mesh)
				{
					bounds = mesh.bounds;
					ray = ray_local;
				}
				else if(renderer_)
				{
					bounds = renderer_.bounds;
					ray = ray_world;
				}
                else if (collider)
                {
                    bounds = collider.bounds;
                    ray = ray_world;
                }
			}
			else
			{
				ray = ray_local;
			}

			// The ray origin is mapped to 0..1 within the bounds. With min (-1,-1) and size (2,2),
			// origin (0,0.5) gives (0.5,0.75), and anything outside 0..1 misses.
			Vector3 lo = ray.origin;
			tcoord.x = (lo.x - bounds.min.x) / bounds.size.x;
			tcoord.y = (lo.y - bounds.min.y) / bounds.size.y;

			if(tcoord.x < 0.0f
                || tcoord.x > 1.0f || tcoord.y < 0.0f || tcoord.y > 1.0f)
			{
				return false;
			}

			// A MeshCollider must also be hit by the world ray, and its hit UV replaces the
			// bounds-based coordinate used for the texture lookup.
			var mesh_collider = (collider as MeshCollider);
			if(mesh_collider)
			{
				RaycastHit hit;
				if(!mesh_collider.Raycast(ray_world, out hit, distance))
				{
					return false;
				}
				tcoord = hit.textureCoord;
			}

			// A negative alpha skips the texture test, and any hit that gets here is accepted.
			// Otherwise an enabled renderer is required.
			if(alpha >= 0.0f) //-V3022
			{
				if(!renderer_)
				{
					return false;
				}

				if(!renderer_.enabled)
				{
					return false;
				}

				Material mat = renderer_.sharedMaterial;
				Texture2D tex2d = (mat && mat.HasProperty("_MainTex"))
                    ? (mat.mainTexture as Texture2D) : null;
				// With no _MainTex texture, the alpha test is skipped and the hit is accepted.
				if(tex2d)
				{
					try
					{
						Color col;
						// Point-filtered textures are read at the whole pixel under the
						// coordinate, and others are sampled bilinearly.
						if(tex2d.filterMode == FilterMode.Point)
						{
							int px = (int)(tcoord.x * tex2d.width);
							int py = (int)(tcoord.y * tex2d.height);
							col = tex2d.GetPixel(px, py);
						}
						else
						{
							col = tex2d.GetPixelBilinear(
								tcoord.x, tcoord.y);
						}

						// For a positive alpha, the hit needs col.a of at least alpha. For alpha
						// 0, the hit needs col.a above zero, so fully transparent pixels miss.
						if(alpha > -0.0f) //-V3022
						{
							//alpha sprite mode
							if(col.a < alpha) { return false; }
						}
						else
						{
							//non-alpha sprite mode
							if(col.a <= alpha) { return false; }
						}
					}
					catch(UnityException)
					{
						// If the texture can't be read, the error is logged in debug builds only,
						// and the method then returns true as a hit.
						if(Debug.isDebugBuild)
						{
							Debug.LogError(
							string.Format("Collision detection warning: {0} has unreadable texture {1}",
                                transform.name, tex2d.name));
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Maps viewport points one screen pixel apart into world space, at tfm's screen depth or
		/// else the near plane. If tfm is given, they are mapped into its local space. The result
		/// is the width and height of one pixel in those units.
		/// </summary>
		public static Vector2 PixelSize(this Camera cam, Transform tfm = null)
		{
			float z = tfm ? cam.WorldToScreenPoint(tfm.position).z : cam.nearClipPlane;
			Vector3 p00 = cam.ViewportToWorldPoint(new Vector3(0, 0, z));
			Vector3 p10 = cam.ViewportToWorldPoint(new Vector3(1f/cam.pixelWidth, 0, z));
			Vector3 p01 = cam.ViewportToWorldPoint(new Vector3(0, 1f/cam.pixelHeight, z));

			if(tfm)
			{
				Matrix4x4 world = tfm.worldToLocalMatrix;
				p00 = world.MultiplyPoint3x4(p00);
				p10 = world.MultiplyPoint3x4(p10);
				p01 = world.MultiplyPoint3x4(p01);
			}
			return new Vector2((p10 - p00).magnitude, (p01 - p00).magnitude);
		}

		public static Vector2 PixelSize(this Canvas canvas,
            RectTransform rtfm = null)
		{
			if(!canvas) { return Vector2.zero; }

			// World-space canvases use Camera.main, and the result is zero if there is none.
			if(canvas.renderMode == RenderMode.WorldSpace)
			{
				Camera cam = Camera.main;
				if(!cam) { return Vector2.zero; }
				return cam.PixelSize(rtfm ? rtfm.transform : null);
			}

			// For other render modes, one world unit along x and y is mapped into rtfm's local
			// space. Without rtfm the result is (1,1).
			Vector3 p00 = new Vector3(0, 0, 0);
			Vector3 p10 = new Vector3(1, 0, 0);
			Vector3 p01 = new Vector3(0, 1, 0);

			if(rtfm)
			{
				Matrix4x4 world = rtfm.worldToLocalMatrix;
				p00 = world.MultiplyPoint3x4(p00);
				p10 = world.MultiplyPoint3x4(p10);
				p01 = world.MultiplyPoint3x4(p01);
			}
			return new Vector2((p10 - p00).magnitude, (p01 - p00).magnitude);
		}
	}
}
