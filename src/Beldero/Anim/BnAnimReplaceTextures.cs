/*
 * Swaps the renderer's main texture for an entry of textures chosen by activeTextureIndex, which
 * Start and Update apply whenever it differs from the last index applied. An index outside the
 * array restores the texture captured in Awake and the renderer's earlier enabled state. Disabling
 * restores the original texture and remembers the index, so enabling reapplies it; while enabled,
 * "AE_ReplaceTexture" broadcasts aimed at this GameObject also set the index.
 */
using System;
using UnityEngine;

namespace Beldero.Anim
{
	[AddComponentMenu ("Beldero/AnimReplaceTextures")]
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	[ExecuteInEditMode()]
	public class BnAnimReplaceTextures : MonoBehaviour
	{
		[NonSerialized]
		Texture				_origTexture;

		/// <summary>
		/// Truncated toward zero before use: 2.7 picks textures[2], and -0.5 also becomes 0, so
		/// only values of -1 or lower select the original texture.
		/// </summary>
		public float					activeTextureIndex = -1f;
		[SerializeField]
		public Texture[]				textures = new Texture[0]; // for frameanim design-time

		/// <summary>
		/// _firstReplace marks that the next in-range index is the first since the original texture
		/// was shown; _rendererEnabled keeps the renderer's enabled state from that moment so it
		/// can be put back later.
		/// </summary>
		bool _firstReplace = true;
		bool _rendererEnabled = true;
		
		private int _cached_activeIndex = -1;

		private int _restore_activeIndex = -1;

		void Awake()
		{
			_origTexture = null;

			var renderer = GetComponent<Renderer>();
			if(renderer != null)
			if(renderer.material != null)
				_origTexture = renderer.material.mainTexture;
		}

		void OnEnable()
		{
			if(_origTexture != null)
			if(_restore_activeIndex != -1)
				_ReplaceTexture(_restore_activeIndex);

			Messenger.AddListener <int, GameObject>(
				"AE_ReplaceTexture",
				AE_ReplaceTexture);
		}


		void Start()
		{
			if(_cached_activeIndex != (int)activeTextureIndex)
			{
				ReplaceTexture((int)activeTextureIndex);
			}
		}

		void Update()
		{
			if(_cached_activeIndex != (int)activeTextureIndex)
				_ReplaceTexture((int)activeTextureIndex);
		}

		void OnDisable()
		{
			if(_origTexture != null)
			{
				// The index is saved before _ReplaceTexture(-1) overwrites _cached_activeIndex
				// with -1.
				_restore_activeIndex = _cached_activeIndex;
				_ReplaceTexture(-1);
			}

				if(Messenger.eventTable.ContainsKey("AE_ReplaceTexture"))
				Messenger.RemoveListener <int, GameObject>(
					"AE_ReplaceTexture",
					AE_ReplaceTexture);
		}

		private void _ResetTexture()
		{
			if(_origTexture == null) return;

			Material mat				= null;
			var renderer 				= GetComponent<Renderer>();
			if (renderer == null) 		return;
			mat							= renderer.material;
			if (mat != null) 			mat.mainTexture				= _origTexture;
		}

		private bool _ReplaceTexture(int index)
		{
			// While disabled, only the restoring index -1 is accepted.
			if(this.enabled == false && index != -1) 	{
				return false;
			}

			if(_cached_activeIndex == index) {
				return false;
			}

			_cached_activeIndex = index;

			Material mat				= null;
			var renderer 				= GetComponent<Renderer>();
			if (renderer == null) 		return false;
			// In Unity renderer.material gives this renderer its own material instance, so the
			// swap leaves other renderers sharing the asset untouched.
			mat							= renderer.material;
			
			if (mat == null) {
				Debug.LogError((name+" ReplaceTexture say: internal error: not access to material!").AddTime());
				return false;
			}

			if(textures != null && (index <= -1 || index >= textures.Length)) {
				if(_origTexture != null) mat.mainTexture = _origTexture;
				_firstReplace = true;
				renderer.enabled = _rendererEnabled;
			}
			else
			{
				// The renderer is forced on while a frame texture shows; its own state is recorded
				// only on the first replacement, so later frames do not record the forced true.
				if(_firstReplace) {
					_firstReplace = false;
					_rendererEnabled = renderer.enabled;
				}
				
				renderer.enabled = true;
				
				// A null slot keeps whatever texture is currently set.
				if(textures[index] != null) {
					mat.mainTexture = textures[index];
				}
			}
			return true;
		}

		public bool ReplaceTexture(int index)
		{
			if(this.enabled == false) return false;
			// Writing the index back stops Update from reapplying the old activeTextureIndex on
			// the next frame.
			this.activeTextureIndex = index;
			return _ReplaceTexture(index);
		}

		void AE_ReplaceTexture(int index, GameObject obj)
		{
			// Every listener receives each broadcast, so only the instance on the named object
			// reacts.
			if(obj != gameObject)
				return;

			ReplaceTexture(index);
		}
	}
}
