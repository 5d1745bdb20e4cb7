/*
 * Keeps this container's UI at a constant size relative to an orthographic camera by scaling it
 * and shifting it vertically. Awake stores the original scale and position and subscribes to the
 * camera-size message. Start waits for the end of the frame, computes the base size and shift,
 * applies them, and then clears _waitInit. After that, LateUpdate and the message handler re-apply
 * the scale whenever needed. Re-scaling happens when the camera size drifts from the last applied
 * size by more than sensitivityCamSize.
 */
using UnityEngine;
using Mage;

public class AdaptUIContainer : MonoBehaviour {

    [HeaderAttribute("Камера, к которой привязан scale & pos.")]
    public Camera workCamera; 

    /// <summary>
    /// Overwritten from the camera by OnAdaptCam before any scale uses it, so this initial value
    /// only seeds the field.
    /// </summary>
    public float baseUICamSize =  MgCommonUtils.baseOrtographicSizeToUI; 

    /// <summary>
    /// Threshold in orthographic-size units. With 0.1, a change from 5 to 5.05 triggers no rescale,
    /// while a change to 5.2 does.
    /// </summary>
    public float sensitivityCamSize = 0.1f;

    [TooltipAttribute("Если true то применяется алгоритм позиционирования контейнера: MgCommonUtils.baseOrtographicSizeToUI - baseUICamSize;")]
    public bool shiftAtDeltaCamSize = true;


    [TooltipAttribute("в приложении адаптивное изменение камеры для аспектов")]
    public bool adaptiveCamSize = true;
    [TooltipAttribute("в приложении адаптивное изменение позиции камеры для аспектов")]
    public bool adaptiveShiftCamSize = true;


    /// <summary>
    /// Ratio of the current orthographic size to baseUICamSize; it multiplies both the scale and
    /// the vertical shift.
    /// </summary>
    float _sclAdapt = 1;
	Vector3 _sclOrig;
    Vector3 _posOrig;

    float _camSizePrev;

    float _shiftY =0;
    bool _waitInit = true;
    /// <summary>
    /// вычисление и корректировка компенсации камеры.
    /// </summary>
    void OnAdaptCam()
    {
        if(workCamera==null){
            workCamera = Camera.main;
        }
        baseUICamSize = MgCommonUtils.CalcCamSizeToUIView(workCamera);

        if(shiftAtDeltaCamSize){
            // With adaptiveCamSize, the shift is the computed UI size minus the base constant;
            // otherwise it is the camera's real orthographic size minus that constant.
            _shiftY = adaptiveCamSize?baseUICamSize - MgCommonUtils.baseOrtographicSizeToUI:workCamera.orthographicSize - MgCommonUtils.baseOrtographicSizeToUI;

            if(adaptiveShiftCamSize)
            {
               // World Y minus local Y of the camera is the vertical offset that comes from its
               // parents, so the shift follows a moved camera rig.
               _shiftY += workCamera.transform.position.y-workCamera.transform.localPosition.y;
            }
        }
    }

    /// <summary>
    /// Метод вычисления размера UI и позиции с учётом вычисленного коэф. и соответствия аспекта (размера камеры);
    /// </summary>
	void OnAdaptScale()
	{
         // Fallback only: camera values are normally computed in the Start callback or the message
         // handler before this runs.
         if(workCamera==null){
            OnAdaptCam();
        }

        // Records the size this scale was based on; LateUpdate compares against it to decide when
        // to rescale.
        _camSizePrev = workCamera.orthographicSize;

          // Example: orthographicSize 6 and baseUICamSize 5 give 1.2, so the stored original scale
          // grows by 20%.
          _sclAdapt =  workCamera.orthographicSize/baseUICamSize;
		  transform.localScale = _sclAdapt*_sclOrig;

          if(shiftAtDeltaCamSize){
            Vector3 pos = _posOrig;
            // Computed from the stored original position each time, so repeated calls replace the
            // shift instead of accumulating it.
            pos.y = _posOrig.y+_sclAdapt*_shiftY;
            transform.localPosition = pos;
          }

          // Above aspect 1.79 the scale is multiplied again; for example, aspect 2.0 gives an
          // extra factor of about 1.117.
          if(workCamera.aspect>1.79f){
                transform.localScale = workCamera.aspect/1.79f*transform.localScale; //временное решение под аспет 19:9
          }
	}

	void OnCameraSizeToUIView()
    {
        OnAdaptCam();
        // Before the deferred Start callback has run, only the camera values are refreshed and the
        // scale is left for initialisation.
        if(!_waitInit){
			OnAdaptScale();
		}
    }

	void Awake () {
		_sclOrig = transform.localScale;
        _posOrig = transform.localPosition;

		Messenger.AddListener("mg_uiCamSizeToUIView",OnCameraSizeToUIView);

        if(workCamera==null){
            workCamera = Camera.main;
        }
    }
	
	void Start()
	{
			// Runs at the end of the frame, so the camera state read here includes changes made
			// during that frame.
			StartCoroutine(MgCoroutineHelper.WaitEndOfFrameThenCallback(()=>{
                OnAdaptCam();
                OnAdaptScale();
				_waitInit = false;
			}));
	}

    void LateUpdate()
    {
		if(_waitInit){
			return;
		}
        if (Mathf.Abs(_camSizePrev-workCamera.orthographicSize)>sensitivityCamSize)
        {
            OnAdaptScale();
        }
    }   

	void OnDestroy()
	{
		// Removes the listener only while the message key is still in the table.
		if (Messenger.eventTable.ContainsKey("mg_uiCamSizeToUIView")) {
			Messenger.RemoveListener("mg_uiCamSizeToUIView",OnCameraSizeToUIView);
		}
	}
}
