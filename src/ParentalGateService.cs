/*
 * Opens the parental gate view. Each CreateUIView overload refuses when AppState already reports a
 * gate showing. Otherwise it loads a prefab from Resources by a path that depends on language and
 * orientation, instantiates and places it, and hooks the caller's callbacks to its
 * BaseParentalGateController. Each overload announces the result with a Messenger broadcast, and,
 * only on success, with a PlayMaker event. The last created view is kept so that CloseUIView can
 * reject it from outside.
 */
using System;
using UnityEngine;

public class ParentalGateService : IParentalGateService
{
    private const string UriParentalPrefab = "UI/ParentalGateUIView";
    
    /// <summary>
    /// Holds the last instantiated view; it is null when neither prefab path loads.
    /// </summary>
    private GameObject _uiView;

    private string safeUri
    {
        // Fallback path without the language suffix, used when the language-specific prefab is
        // missing.
        get
        {
            var result = UriParentalPrefab;
            if (Screen.width <= Screen.height)
            {
                result += "_P";
            }
            return result;
        }
    }

    private string uri
    {
        get
        {
            // Example: a language other than en or ru on a portrait or square screen gives
            // UriParentalPrefab + "_uni_P"; en in landscape gives the bare path.
            var currLang = GlobalSingletonBehaviour<AppState>.instance.currentLang;

            var result = UriParentalPrefab;
            if (currLang != MageAppUILang.en && currLang != MageAppUILang.ru)
            {
                result += "_uni";
            }
            if (Screen.width <= Screen.height)
            {
                result += "_P";
            }

            return result;
        }
    }

    public bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess)
    {
        var appState = GlobalSingletonBehaviour<AppState>.instance;
        if (appState.isShowParentalGate)
        {
            return false;
        }

        var camera = Camera.main;
        _uiView = Resources.Load<GameObject>(uri);
        if (_uiView == null)
        {
            _uiView = Resources.Load<GameObject>(safeUri);
        }
        if (_uiView != null)
        {
            _uiView = UnityEngine.Object.Instantiate(_uiView);
            // Placed one unit along world forward from the main camera, not along the camera's own
            // facing.
            _uiView.transform.position = camera.transform.position + Vector3.forward;
            // Scales only X and Y by the camera's unit-to-point factor and keeps the prefab's Z.
            // With factor 2 and prefab scale (1,1,1), the result is (2,2,1).
            _uiView.transform.localScale = Vector3.Scale(
                MgCommonUtils.ScaleUnitToPoint(camera) * (Vector3.right + Vector3.up) + Vector3.forward, _uiView.transform.localScale);

            // The prefab root must carry a BaseParentalGateController, since the success callback
            // is attached directly to it.
            _uiView.GetComponent<BaseParentalGateController>().parentalGateSuccessEvent += parentalGateSuccess;
        }

        var result = _uiView != null;
        // Broadcast even on failure, with false, so listeners learn that the view could not be
        // opened.
        Messenger.Broadcast("mg_pgShowUIView", result);

        if (result)
        {
            PlayMakerFSM.BroadcastEvent("MG_PG_OPEN_UIVIEW");
        }

        return result;
    }

    public bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess, Vector3 positionUIView)
    {
        var appState = GlobalSingletonBehaviour<AppState>.instance;
        if (appState.isShowParentalGate)
        {
            return false;
        }
        
        _uiView = Resources.Load<GameObject>(uri);
        if (_uiView == null)
        {
            _uiView = Resources.Load<GameObject>(safeUri);
        }
        if (_uiView != null)
        {
            _uiView = UnityEngine.Object.Instantiate(_uiView);
            // Uses the given world position and keeps the prefab's scale unchanged.
            _uiView.transform.position = positionUIView;

            _uiView.GetComponent<BaseParentalGateController>().parentalGateSuccessEvent += parentalGateSuccess;
        }

        var result = _uiView != null;
        Messenger.Broadcast("mg_pgShowUIView", result);

        if (result)
        {
            PlayMakerFSM.BroadcastEvent("MG_PG_OPEN_UIVIEW");
        }

        return result;
    }

    public bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess, Vector3 positionUIView, Vector3 localScaleUIView)
    {
        var appState = GlobalSingletonBehaviour<AppState>.instance;
        if (appState.isShowParentalGate)
        {
            return false;
        }
        
        _uiView = Resources.Load<GameObject>(uri);
        if (_uiView == null)
        {
            _uiView = Resources.Load<GameObject>(safeUri);
        }
        if (_uiView != null)
        {
            _uiView = UnityEngine.Object.Instantiate(_uiView);
            _uiView.transform.position = positionUIView;
            // The given scale replaces the prefab's scale outright.
            _uiView.transform.localScale = localScaleUIView;

            _uiView.GetComponent<BaseParentalGateController>().parentalGateSuccessEvent += parentalGateSuccess;
        }

        var result = _uiView != null;
        Messenger.Broadcast("mg_pgShowUIView", result);

        if (result)
        {
            PlayMakerFSM.BroadcastEvent("MG_PG_OPEN_UIVIEW");
        }

        return result;
    }

    public bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess, Action<MonoBehaviour> parentalGateReject)
    {
        var appState = GlobalSingletonBehaviour<AppState>.instance;
        if (appState.isShowParentalGate)
        {
            return false;
        }

        var camera = Camera.main;
        _uiView = Resources.Load<GameObject>(uri);
        if (_uiView == null)
        {
            _uiView = Resources.Load<GameObject>(safeUri);
        }
        if (_uiView != null)
        {
            _uiView = UnityEngine.Object.Instantiate(_uiView);
            _uiView.transform.position = camera.transform.position + Vector3.forward;
            _uiView.transform.localScale = Vector3.Scale(
                MgCommonUtils.ScaleUnitToPoint(camera) * (Vector3.right + Vector3.up) + Vector3.forward, _uiView.transform.localScale);

            _uiView.GetComponent<BaseParentalGateController>().parentalGateSuccessEvent += parentalGateSuccess;
            // The reject callback is optional and is attached only when given.
            if (parentalGateReject != null)
            {
                _uiView.GetComponent<BaseParentalGateController>().parentalGateRejectEvent += parentalGateReject;
            }
        }
        
        var result = _uiView != null;
        Messenger.Broadcast("mg_pgShowUIView", result);

        if (result)
        {
            PlayMakerFSM.BroadcastEvent("MG_PG_OPEN_UIVIEW");
        }

        return result;
    }

    public bool CreateUIView(Action<MonoBehaviour> parentalGateSuccess, Action<MonoBehaviour> parentalGateReject, Vector3 positionUIView, Vector3 localScaleUIView)
    {
        var appState = GlobalSingletonBehaviour<AppState>.instance;
        if (appState.isShowParentalGate)
        {
            return false;
        }
        
        _uiView = Resources.Load<GameObject>(uri);
        if (_uiView == null)
        {
            _uiView = Resources.Load<GameObject>(safeUri);
        }
        if (_uiView != null)
        {
            _uiView = UnityEngine.Object.Instantiate(_uiView);
            _uiView.transform.position = positionUIView;
            _uiView.transform.localScale = localScaleUIView;

            _uiView.GetComponent<BaseParentalGateController>().parentalGateSuccessEvent += parentalGateSuccess;
            if (parentalGateReject != null)
            {
                _uiView.GetComponent<BaseParentalGateController>().parentalGateRejectEvent += parentalGateReject;
            }
        }

        var result = _uiView != null;
        Messenger.Broadcast("mg_pgShowUIView", result);

        if (result)
        {
            PlayMakerFSM.BroadcastEvent("MG_PG_OPEN_UIVIEW");
        }

        return result;
    }

    public bool CreateUIView2(Action<MonoBehaviour> parentalGateSuccess, GameObject parentUIView = null, Action<MonoBehaviour> parentalGateReject = null)
    {
        var appState = GlobalSingletonBehaviour<AppState>.instance;
        if (appState.isShowParentalGate)
        {
            return false;
        }

        // Without a parent, this is the same as the two-callback overload with camera-based
        // placement.
        if (parentUIView == null)
        {
            return CreateUIView(parentalGateSuccess, parentalGateReject);
        }

        _uiView = Resources.Load<GameObject>(uri);
        if (_uiView == null)
        {
            _uiView = Resources.Load<GameObject>(safeUri);
        }
        if (_uiView != null)
        {
            _uiView = UnityEngine.Object.Instantiate(_uiView);
            // Parented to the given object, one unit back on local Z at unit local scale, so it
            // follows the parent's transform.
            _uiView.transform.parent = parentUIView.transform;
            _uiView.transform.localPosition = Vector3.back;
            _uiView.transform.localScale = Vector3.one;

            _uiView.GetComponent<BaseParentalGateController>().parentalGateSuccessEvent += parentalGateSuccess;
            if (parentalGateReject != null)
            {
                _uiView.GetComponent<BaseParentalGateController>().parentalGateRejectEvent += parentalGateReject;
            }
        }

        var result = _uiView != null;
        Messenger.Broadcast("mg_pgShowUIView", result);

        if (result)
        {
            PlayMakerFSM.BroadcastEvent("MG_PG_OPEN_UIVIEW");
        }

        return result;
    }
    public bool CloseUIView()
    {
        // Returns false when nothing was created. A destroyed view also compares equal to null in
        // Unity, so a gate that already closed returns false.
        if (_uiView == null)
        {
            return false;
        }
        var baseParentalGateController = _uiView.GetComponent<BaseParentalGateController>();
        if (baseParentalGateController == null)
        {
            return false;
        }
        // Closes through the reject path, so reject listeners run. A gate that is already
        // destroying ignores the call, but true is still returned.
        baseParentalGateController.RejectParentalGate();
        return true;
    }
}
