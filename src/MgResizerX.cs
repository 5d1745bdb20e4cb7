/*
 * Adjusts this object once in Awake for chosen aspect categories. For a listed position aspect, it
 * shifts local Y by the computed UI camera size minus the base size. For a listed scale aspect, it
 * stretches X by the camera aspect divided by 1.5.
 */
using UnityEngine;
using Mage;

public class MgResizerX : MonoBehaviour {

	float baseUICamSize = MgCommonUtils.baseOrtographicSizeToUI;
	float baseUIScale = 1.5f;
	public Camera workCamera;
	public MageAppAspectRatio[] aspectPosCorrect;
	public MageAppAspectRatio[] aspectScaleCorrect;

	void GetBaseCamSize()
	{
		if (workCamera==null) {
			workCamera =Camera.main;
		}

		baseUICamSize = MgCommonUtils.CalcCamSizeToUIView(workCamera);
	}

	void Awake () {
		Vector3 pos;
		Vector3 scale;
		MageAppAspectRatio aspect = AppState.instance.aspect;

		GetBaseCamSize();

		//корректировка позиции

		pos = transform.localPosition;
		if(aspectPosCorrect!=null){

			for (int i = 0; i < aspectPosCorrect.Length; i++) {
				if (aspect==aspectPosCorrect [i]) {
					// Example: a base size of 5 and a computed size of 5.5 give y minus (5 - 5.5),
					// which raises the object by 0.5.
					transform.localPosition = new Vector3(pos.x,pos.y-(MgCommonUtils.baseOrtographicSizeToUI-baseUICamSize),pos.z);	
					break;
				}
			}
		}

		//корректировка масштаба
		if(aspectScaleCorrect!=null){

			// Example: camera aspect 1.78 gives a factor of about 1.19, applied to X only.
			float scaleFactor = workCamera.aspect/baseUIScale;

			for (int i = 0; i <  aspectScaleCorrect.Length; i++) {
				if (aspect== aspectScaleCorrect[i]) {
					scale = transform.localScale;
					scale.x = scaleFactor*scale.x;
					transform.localScale = scale;
					break;
				}
			}
		}
	}
}
