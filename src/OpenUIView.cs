/*
 * A button that opens a UI view prefab loaded from Resources. On touch, it checks that it may
 * execute and that no view is showing, sets its mode flag in AppState, broadcasts
 * BeforeCreateUIView, and, if a parental gate is required, waits for the gate's success or cancel
 * callback. OnAction then either creates the view at once or fades out, creates it, fades back in
 * and re-enables the widget. DoAction parents the view to UIContainer and broadcasts ShowUIView
 * along with whether a prefab was found. The flag is cleared when a CloseUIView message carries
 * this widget's mode.
 */
using UnityEngine;
using FullInspector;
using Mage;
using Mage.Effects;
using System;

[DisallowMultipleComponent]
public class OpenUIView : ButtonWidget {

	[InspectorHeader("Настройки создания UIView")]
	[InspectorTooltip("Родительский объект для загружаемого префаба UIView")]
	[InspectorName("UIContainer")]
	[InspectorCategory("Action")]
	public GameObject UIContainer;

	[InspectorName("Auto Bind UIContainer")]
	[InspectorCategory("Action")]
	public bool autoBindUIContainer = true;

	[InspectorCategory("Action")]
	public string uriUIView = "UI/infoUIView";

	[InspectorShowIf("isUIContainer")]
	[InspectorTooltip("Относительно родительский объект UIContainer")]
	[InspectorName("Position UIView")]
	[InspectorCategory("Action")]
	public Vector3 positionUIView = Vector3.zero;

	[InspectorShowIf("isUIContainer")]
	[InspectorTooltip("Относительно родительский объект UIContainer")]
	[InspectorName("Scale UIView")]
	[InspectorCategory("Action")]
	public Vector3 scaleUIView = Vector3.one;

	[InspectorShowIf("isUIContainer")]
	[InspectorTooltip("Относительно родительский объект UIContainer")]
	[InspectorName("Rotation UIView")]
	[InspectorCategory("Action")]
	public Quaternion rotationUIView = Quaternion.identity;

	/// <summary>
	/// Controls whether the inspector shows the view's position, scale and rotation fields.
	/// </summary>
	private bool isUIContainer
	{
		get 
		{ 
			return UIContainer!=null || autoBindUIContainer;
		}
	}

	[InspectorCategory("Action")]
	[InspectorComment(CommentType.None, "Режим отображения UIView")]
	public MageAppUIViewMode modeUIView;

	GameObject GetHandleUIView()
	{
		if (_handleView!=null)
		{
			return _handleView;
		}

		if (AppSettings.instance.appInfo.activeAppType==MageAppType.free) {
			// For the free app type, the lookup order is the path with the free-type suffix, then
			// with "Lite", then the plain path; other types load only the plain path. The result
			// is cached in _handleView.
			_handleView = Resources.Load<GameObject>(uriUIView+MgUnityExtension.ConvertToString(MageAppType.free));
			if(_handleView==null){
				_handleView = Resources.Load<GameObject>(uriUIView+"Lite");
			}
			if (_handleView==null) {
				_handleView = Resources.Load<GameObject>(uriUIView);
			} 
		} else {
			_handleView = Resources.Load<GameObject>(uriUIView);
		}

		return _handleView;
	}

	//вызывается при срабатывании события закрытия DestroyCurrentUIView 
	void OnCloseUIView(MageAppUIViewMode mode)
	{
		if (mode!=modeUIView) {
			return;
		}
		// Clears only this widget's bits, leaving the flags of other open modes set.
		_appState.uiViewMode &=~ modeUIView;
	}

	GameObject _handleView;
	AppState _appState;
	
	protected override void DoAwake ()
	{
		base.DoAwake ();
		_appState = AppState.instance;
		Messenger.AddListener<MageAppUIViewMode>("MageAppUIViewEvent.CloseUIView",OnCloseUIView);

		if(UIContainer==null && autoBindUIContainer){
			// Searches by name only when no container is assigned and auto-binding is on.
			UIContainer = GameObject.Find("UIContainer");
		}
	}

	#region Защита от нажатия на виджет
	protected override bool DoBreakTouch ()
	{
		return !widgetSettings.canExecute || _appState.isShowUIView || _appState.lockWidgets;
	}
	#endregion


	protected void DoAction()
	{

		if (_handleView==null) {
			_handleView = GetHandleUIView();
		}

		// When no prefab was found, ShowUIView is still broadcast with false so listeners can
		// react.
		bool isShow = _handleView!=null;

		if (isShow) {
			GameObject uiview = Instantiate(_handleView);
			if(UIContainer){
				// Assigning the parent keeps the world transform, so the local values are then
				// overwritten with the configured ones. Without a container, the view keeps the
				// prefab's own transform.
				uiview.transform.parent = UIContainer.transform;
				uiview.transform.localPosition = positionUIView;
				uiview.transform.localRotation = rotationUIView;
				uiview.transform.localScale = scaleUIView;
			}
		} 
		// Broadcasts only when some listener has registered for the message.
		if (Messenger.eventTable.ContainsKey("MageAppUIViewEvent.ShowUIView")) {
			Messenger.Broadcast<MageAppUIViewMode,bool>("MageAppUIViewEvent.ShowUIView",modeUIView,isShow);
		}
	}

	[InspectorShowIf("fading")]
	[InspectorCategory("Action")]
	public float fadingOutTime = 0.5f;

	[InspectorCategory("Action")]
	[InspectorShowIf("fading")]
	public float fadingInTime = 0.5f;

	protected void OnAction()
	{
		if(!fading){
			DoAction();
		} else {

			// Blocks further touches during the transition, because both DoBreakTouch and DoTouch
			// check canExecute.
			widgetSettings.canExecute = false;

			MgScreenFaderController.Run(MageAppFadingMode.OutContinued,fadingOutTime);
			// The view is created 0.2 seconds after the fade-out time, behind the faded screen.
			StartCoroutine(MgCoroutineHelper.WaitThenCallback(fadingOutTime+0.2f,()=>{
				DoAction();

				MgScreenFaderController.Run(MageAppFadingMode.In,fadingInTime);

				// canExecute stays false until both nested waits finish, so touches during the
				// fade-in are ignored.
				StartCoroutine(MgCoroutineHelper.WaitThenCallback(1,()=>{
					StartCoroutine(MgCoroutineHelper.WaitThenCallback(fadingInTime,()=>{
						widgetSettings.canExecute = true;
					}));
				}));
			}));
		}
	}

	[InspectorComment(CommentType.None, "Эффект перехода")]
	[InspectorCategory("Action")]
	public bool fading = false;

	#region Действие при нажатии виджета
	protected override void DoTouch ()
	{	

		if (_appState==null) {
			_appState = AppState.instance;
		}

		if (!widgetSettings.canExecute || _appState.isShowUIView || _appState.lockWidgets) {
			return;
		}

		// The flag is set before the gate; the cancel callback removes it again and broadcasts
		// CancelCreateUIView.
		_appState.uiViewMode |= modeUIView;
		Messenger.Broadcast<MageAppUIViewMode>("MageAppUIViewEvent.BeforeCreateUIView",modeUIView);

		if (widgetSettings.parentalGate) {
			_appState.parentalGateSvc.CreateUIView((MonoBehaviour obj)=>{
				OnAction();
			},(MonoBehaviour obj)=>{
				_appState.uiViewMode &=~ modeUIView;
				Messenger.Broadcast<MageAppUIViewMode>("MageAppUIViewEvent.CancelCreateUIView",modeUIView);
			});
		} else {
			OnAction();
		}
	}
	#endregion

	protected override void DoDestroy ()
	{
		if (Messenger.eventTable.ContainsKey("MageAppUIViewEvent.CloseUIView")) {
			Messenger.RemoveListener<MageAppUIViewMode>("MageAppUIViewEvent.CloseUIView",OnCloseUIView);
		}
	}

}
