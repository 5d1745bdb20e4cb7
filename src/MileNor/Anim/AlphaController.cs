/*
 * Each LateUpdate copies the material colour, replaces only its alpha and writes it back, skipping
 * frames where alpha is unchanged; Awake caches the renderer first.
 */
using UnityEngine;

namespace MileNor.Anim {

[DisallowMultipleComponent]
[ExecuteInEditMode]
public class AlphaController : MonoBehaviour {

	/// The alpha to give the material.
	[Range(0, 1)]
	public float alpha;

	/// Use sharedMaterial instead of accessing the renderer material.
	[System.NonSerialized]
	public bool useSharedMaterial;

	// The renderer to use.
	Renderer _rnd;
	// Store the color.
	Color _color;
	// Store the last alpha to skip setting material alpha when unchanged.
	float _lastAlpha = -1f;

	void Awake() {
		_rnd = GetComponent<Renderer>();
	}

	void LateUpdate() {
		if( _rnd == null ) {
			return;
		}
		// If the alpha has not changed since last frame, exit.
		if( Mathf.Approximately( alpha, _lastAlpha ) ) {
			return;
		}
		
		// material gives this object its own copy; sharedMaterial changes every object that uses
		// it. In edit mode no copy is made.
		var mat = useSharedMaterial || !Application.isPlaying ? _rnd.sharedMaterial : _rnd.material;
		if( mat == null ) {
			return;
		}
		
		_color = mat.color;
		_color.a = alpha;
		mat.color = _color;
		// Starting at -1, outside the 0–1 range, makes the first frame always write.
		_lastAlpha = alpha;
	}

}
}
