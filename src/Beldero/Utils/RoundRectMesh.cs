/*
 * Renders a rounded rectangle as a generated mesh, in edit and play mode, with a BoxCollider2D
 * shaped to match. Once per frame the render callback runs UpdateFrame. UpdateFrame copies pivot,
 * size and material into the optional shadow, resizes to fit child bounds when asked, then
 * refreshes the material, mesh and collider. An instance whose material RoundRect.Dependent
 * accepts is a shadow: it skips its own material and frame updates and is driven by its owner,
 * which also destroys it.
 */
using UnityEngine;

namespace Beldero.Utils {
	// rounded-rectangle renderer component
	[ ExecuteInEditMode ]
	public class RoundRectMesh : MonoBehaviour {
		public Vector2 pivot = new Vector2( 0.5f, 0.5f );
		public Vector2 size = new Vector2( 100f, 100f );
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;
		public RoundRect roundRect;
		public RoundRectMesh shadowObject;
		public Material materialForRendering {
			get {
				if ( !mat )
					UpdateMat();
				return mat;
			}
		}
		public Texture mainTexture {
			get {
				if ( !mat )
					UpdateMat();
				return mat.mainTexture;
			}
		}
		private Mesh mesh;
		private Material mat;
		private Vector2 expand_size = Vector2.zero;
		private float last_update_time = -1;
		private Rect total_rect;
		private Rect rect {
			get {
				return new Rect( Vector2.Scale( -pivot, size ), size );
			}
		}
		private Rect expand_rect {
			get {
				return new Rect( -pivot.x * expand_size.x, -pivot.y * expand_size.y, expand_size.x, expand_size.y );
			}
		}
		private bool isShadow {
			get {
				return RoundRect.Dependent( material );
			}
		}
		void Awake() {
			if ( roundRect == null )
				roundRect = new RoundRect();
			tfm = transform;
			CacheComponents();
		}
		void OnEnable() {
			CacheComponents();
			UpdateGeometry();
		}
		private Transform tfm;
		private MeshFilter mesh_filter;
		private MeshRenderer _renderer;
		private BoxCollider2D _collider;
		private void CacheComponents() {
			if ( !mesh_filter )
				mesh_filter = GetComponent<MeshFilter>();
			if ( !mesh_filter )
				mesh_filter = gameObject.AddComponent<MeshFilter>();
			if ( !_renderer )
				_renderer = GetComponent<MeshRenderer>();
			if ( !_renderer )
				_renderer = gameObject.AddComponent<MeshRenderer>();
			if ( !_collider )
				_collider = GetComponent<BoxCollider2D>();
			if ( !_collider )
				_collider = gameObject.AddComponent<BoxCollider2D>();
		}
		private void UpdateMat() {
			if ( isShadow )
				return;
			CacheComponents();
			var _rect = rect;
			var _size = size;
			roundRect.UpdateMaterial( ref mat, material, ref _size );
			_renderer.sharedMaterial = mat;
			if ( shadowObject ) {
				shadowObject.CacheComponents();
				shadowObject.material = mat;
				RoundRect.UpdateShadowMaterial( ref shadowObject.mat, mat );
				shadowObject._renderer.sharedMaterial = shadowObject.mat;
			}
			// UpdateRect writes expand_size and total_rect by reference, and PopulateMesh reads
			// both. The mesh is rebuilt only when UpdateRect returns true.
			if ( RoundRect.UpdateRect( _rect.center, _size, mat, color, ref expand_size, ref total_rect, shadowObject ) )
				UpdateGeometry();
		}
		// draw
		void OnWillRenderObject() {
			// limit to once-per-frame due
			// to multiple camera render-passes
			if ( Time.realtimeSinceStartup != last_update_time ) {
				last_update_time = Time.realtimeSinceStartup;
				
				UpdateFrame();
			}
			
			var cam = Camera.current;
			if ( !cam )
				return;
			
			if ( !mat )
				UpdateMat();
			
			// Example: a PixelSize result of (2, 2) has magnitude about 2.83, which gives a blur
			// of 2. Because of Max, this line only ever raises the shader's _BorderBlur and never
			// lowers it.
			var blur = cam.PixelSize( tfm ).magnitude / Mathf.Sqrt( 2 );
			mat.SetFloat( "_BorderBlur", Mathf.Max( mat.GetFloat( "_BorderBlur" ), blur ) );
		}
		void OnDestroy() {
			if ( Application.isPlaying ) {
				if ( mesh )
					Destroy( mesh );
				if ( mat )
					Destroy( mat );
				if ( shadowObject )
					Destroy( shadowObject.gameObject );
			}
			else {
				if ( mesh )
					DestroyImmediate( mesh );
				if ( mat )
					DestroyImmediate( mat );
				if ( shadowObject )
					DestroyImmediate( shadowObject.gameObject );
			}
		}
		private void UpdateFrame() {
			if ( isShadow )
				return;
			if ( shadowObject ) {
				var shadowTfm = shadowObject.transform;
				RoundRect.UpdateShadowMatrix( tfm, shadowTfm );
				shadowObject.pivot = pivot;
				shadowObject.size = size;
				shadowObject.expand_size = expand_size;
				shadowObject.total_rect = total_rect;
				shadowObject.material = mat;
				shadowObject.raycastTarget = false;
				shadowObject.UpdateCollider();
				shadowObject.UpdateGeometry();
			}
			var bounds = new Bounds();
			if ( roundRect.fitToChildren && transform.UpdateBounds( ref bounds, true, false ) != 0 ) {
				// The margin is added on each side, so bounds 80 wide with fitMargin.x 10 give a
				// size of 100. UpdateMat must run next so that expand_size reflects the new size
				// before the pivot divides by it.
				size = bounds.size + (Vector3) roundRect.fitMargin * 2;
				UpdateMat();
				// Moves the pivot so the shape centres on the child bounds. For example, a bounds
				// centre x of 10 with expand_size.x 200 gives a pivot x of 0.45.
				pivot = new Vector2(
					0.5f - bounds.center.x / expand_size.x,
					0.5f - bounds.center.y / expand_size.y
				);
				UpdateGeometry();
				return;
			}
			UpdateMat();
			UpdateCollider();
		}
		private void UpdateGeometry() {
			CacheComponents();
			RoundRect.PopulateMesh( ref mesh, pivot, size, expand_size, total_rect, isShadow ? Color.clear : color );
			mesh_filter.sharedMesh = mesh;
			UpdateCollider();
		}
		// update collider
		private static Vector2 min_coll_size = new Vector2( 0.01f, 0.01f );
		private void UpdateCollider() {
			CacheComponents();
			_collider.enabled = raycastTarget;
			if ( !raycastTarget )
				return;
			if ( !mat )
				UpdateMat();
			var br = Mathf.Min( mat.GetFloat( "_BorderRadius" ), Mathf.Min( expand_size.x, expand_size.y ) * 0.5f );
			var rect = expand_rect;
			_collider.offset = rect.center;
			// BoxCollider2D grows outward by edgeRadius, so the box is shrunk by twice the radius.
			// A 100 x 60 rect with radius 20 gives a 60 x 20 box whose rounded outline spans 100 x
			// 60. The size never drops below 0.01.
			_collider.size = Vector2.Max( rect.size - Vector2.one * br * 2, min_coll_size );
			// Caps the radius at half the shorter side, so a radius of 40 on that 100 x 60 rect
			// becomes 30.
			_collider.edgeRadius = Mathf.Min( br, Mathf.Min( expand_size.x, expand_size.y ) * 0.5f );
		}
	}
}
