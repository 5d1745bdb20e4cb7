/*
 * Sets this camera's orthographic size, or the main camera's, to the UI-view size once in Awake.
 */
using UnityEngine;

public class CameraSizeToUIView : MonoBehaviour {

	Camera _cam; 
	void Awake () {
		_cam = gameObject.GetComponent<Camera>();
		if(_cam == null){
			_cam = Camera.main;
		}
		_cam.orthographicSize = MgCommonUtils.CalcCamSizeToUIView(_cam);
	}
}
