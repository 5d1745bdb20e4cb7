/*
 * Singleton that opens and closes the full-version offer view in response to messenger events. A
 * create request loads a language-specific prefab, ORs its view-mode flag into AppState and
 * broadcasts whether creation worked. A close request runs a delayed teardown guarded by a closing
 * flag. The view instance, the mode flag and the sending object are shared state, so only one view
 * exists at a time, and RealaseUIView clears all three.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class GFVController : GlobalSingletonBehaviour<GFVController> {

	GameObject _gfvUIViewInstance;
	MageAppUIViewMode _gfvUIViewMode;
	GameObject _senderEvent;

	bool CreateUIView(GameObject parentUIView, GameObject sender)
	{
		// A second view is refused while one exists or its mode flag is still set, and the caller
		// gets false through the broadcast.
		if (_gfvUIViewInstance != null || _gfvUIViewMode != MageAppUIViewMode.none) {
			return false;
		}
		var prefabs = AppSettings.instance.iap.getFullVersionUriPrefabs.SafeGetByDefKey(GlobalSingletonBehaviour<AppState>.instance.currentLang, AppSettings.instance.ui.defaultLang);
		GameObject template = Resources.Load(prefabs) as GameObject;
		if (template == null) { 
			return false;
		}
		_gfvUIViewInstance = Instantiate(template);

		_gfvUIViewMode = AppSettings.instance.iap.getFullVersionViewMode;
		// RealaseUIView clears this flag with AND-NOT, so other view-mode bits in AppState stay
		// intact.
		GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= _gfvUIViewMode;

		_gfvUIViewInstance.name = template.name;
		_senderEvent = sender;
		if (parentUIView) {
			_gfvUIViewInstance.transform.parent = parentUIView.transform;
			_gfvUIViewInstance.transform.localPosition = template.transform.localPosition;
			_gfvUIViewInstance.transform.localScale = template.transform.localScale;
		}
		return true;
	}

	void OnCreateUIView(GameObject parentUIView, GameObject sender = null)
	{
		Messenger.Broadcast<bool>("mg_gfvShowUIView", CreateUIView(parentUIView, sender));
	}

	bool _isClosing = false;
	public bool isClosingView {
		get {
			return _isClosing;
		}
	}

	void OnCloseUIView()
	{
		// Ignores repeat close requests during the delay, as well as requests when no view is
		// open.
		if (_isClosing || _gfvUIViewInstance == null) {
			return;
		}
		_isClosing = true;

		AppSettings.IAPSettings iapSettings = AppSettings.instance.iap;

		if (iapSettings.broadcastPMEvents) {
			PlayMakerFSM.BroadcastEvent ("MG_GFV_BEFORE_CLOSE_UIVIEW");
		}				

		// Teardown waits timeWaitBeforeClose, and the callback resets _isClosing whether or not a
		// view was released.
		StartCoroutine (MgCoroutineHelper.WaitThenCallback(iapSettings.timeWaitBeforeClose, () => {
			if (RealaseUIView()){
				Messenger.Broadcast("mg_gfvAfterCloseUIView");
				if (iapSettings.broadcastPMEvents) {
					PlayMakerFSM.BroadcastEvent ("MG_GFV_CLOSE_UIVIEW");
				}				
			}
			_isClosing = false;
		}));
	}
	public bool RealaseUIView()
	{
		_senderEvent = null;
		AppState appState = GlobalSingletonBehaviour<AppState>.instance;
		appState.uiViewMode &= ~_gfvUIViewMode;

		// Returns true only if a view mode was active, so the after-close events fire once per
		// opened view.
		bool result = _gfvUIViewMode != MageAppUIViewMode.none;
		_gfvUIViewMode = MageAppUIViewMode.none;
		if (_gfvUIViewInstance!=null){
			Destroy(_gfvUIViewInstance);		 
			_gfvUIViewInstance = null;
		}
		return result;
	}

	public GameObject senderEvent {
		get {
			return _senderEvent;
		}
	}

	protected override void DoAwake ()
	{
		Messenger.AddListener<GameObject, GameObject>("mg_gfvCreateUIView", OnCreateUIView);
		Messenger.AddListener("mg_gfvCloseUIView", OnCloseUIView);
	}

	protected override void DoDestroy ()
	{
		if (Messenger.eventTable.ContainsKey("mg_gfvCreateUIView")) {
			Messenger.RemoveListener<GameObject, GameObject>("mg_gfvCreateUIView", OnCreateUIView);
		}

		if (Messenger.eventTable.ContainsKey("mg_gfvCloseUIView")) {
			Messenger.RemoveListener("mg_gfvCloseUIView", OnCloseUIView);
		}
	}
}
