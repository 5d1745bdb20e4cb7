using UnityEngine;
using Mage;

public class MgResizerX : MonoBehaviour {

	float baseUICamSize = 768;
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
		Vector3 scal;
		MageAppAspectRatio aspect = AppState.instance.aspect;

		GetBaseCamSize();

		//корректировка позиции

		pos = transform.localPosition;
		if(aspectPosCorrect!=null){

			for (int i = 0; i < aspectPosCorrect.Length; i++) {
				if (aspect==aspectPosCorrect [i]) {
					transform.localPosition = new Vector3(pos.x,pos.y-(MgCommonUtils.baseOrtographicSizeToUI-baseUICamSize),pos.z);	
					break;
				}
			}
		}

		//корректировка масштаба
		if(aspectScaleCorrect!=null){

			float scl = workCamera.aspect/baseUIScale;

			for (int i = 0; i <  aspectScaleCorrect.Length; i++) {
				if (aspect== aspectScaleCorrect[i]) {
					scal = transform.localScale;
					scal.x = scl*scal.x;
					transform.localScale = scal;
					break;
				}
			}
		}
	}
}
