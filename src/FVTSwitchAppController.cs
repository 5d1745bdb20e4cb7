using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Management switching to full version app.
///
/// Настоятельно рекомендом объявить FVTSwitchAppController persistent до первой загрузки MainScene!
/// </summary>
public class FVTSwitchAppController : GlobalSingletonBehaviour<FVTSwitchAppController> 
{
	#region Private fields
	/// <summary>
	/// Ссылка на префаб.
	/// </summary>
	private GameObject _uiView;

	/// <summary>
	/// Если true, то занят.
	/// </summary>
	private bool _lockAsyncTap;

	/// <summary>
	/// Push-message была открыта.
	/// </summary>
	private bool _pushOpened;

	private static bool __firstParce = true;
	#endregion
	#region Methods
	/// <summary>
	/// Очистка всей сцены.
	/// </summary>
	private void RestartLevel()
	{
        if(__firstParce){
            __firstParce = false;
        }
		if (Messenger.eventTable.ContainsKey("mg_SysRestartApp")) {
			Messenger.Broadcast ("mg_SysRestartApp");
		}

		this.CleanAppObject();
		
		// Камера помогает не мерцать белому при загрузке сцены. 
		var tmpCamera = new GameObject("TmpCamera",typeof(Camera)).GetComponent<Camera>();
		tmpCamera.cullingMask = 0;
		tmpCamera.backgroundColor = Color.white;
		tmpCamera.clearFlags = CameraClearFlags.SolidColor;
		// Перезагружаем.
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(3, () => {
			if (tmpCamera != null) {
				tmpCamera.gameObject.SetActive (false);
				Destroy (tmpCamera);
				tmpCamera = null;
			}
			AppState.instance.ResetState();
			SceneManager.LoadScene(0);
		}));
	}

	/// <summary>
	/// Очистка сцены.
	/// </summary>
	private void CleanAppObject() 
	{
		var items = GameObject.FindObjectsOfType<Transform>();
		if (items == null) {
			return;
		}

		var objs = items.Where (item => (
			item.parent == null 
			&& item.gameObject != this.gameObject
			&& item.gameObject.name != "prime[31]"
			&& item.gameObject.name != "MessengerHelper"
			&& item.gameObject.name != "[DOTween]"
			&& !item.gameObject.name.StartsWith("_auto_")
			&& !item.gameObject.name.StartsWith("_autoGlobal_")
		)).Select(item => item.gameObject);
		if (objs != null) {
			var roots = objs.ToArray ();
			for (int i = 0; i < roots.Length; i++) {
				roots[i].SetActive(false);
				GameObject.Destroy(roots[i]);
				roots [i] = null;
			}
		}
	}

	/// <summary>
	/// Отслеживаем изменения активности приложения.
	/// </summary>
	private IEnumerator AsyncTrackApp(int waitFrames)
	{
		if (this._lockAsyncTap)
			yield break;
		if (this._uiView != null)
			yield break;
		if (!(SysUtilsProxy.AppIsInstalled (_afvUrl)))
			yield break;
		
		this._lockAsyncTap = true;

		// Ждать  дополнительное время, перед отображением.
		for (int i = 0; i < waitFrames; i++)
			yield return null;
		
		// Если показывается push-message, то пусть сначало скроется.
		if (this._pushOpened)
		{
			for (int i = 0; i < 10; i++)
				yield return null;
			this._pushOpened = false;
			this._lockAsyncTap = false;
			yield break;
		}

		this.CleanAppObject ();

		yield return null;
		
		// Создаем UIView.
		DoCreateUIView();

		this._lockAsyncTap = false;
	}
	#region Events
	/// <summary>
	/// событие открытия push-message.
	/// </summary>
	private void OnPushOpened(string message, Dictionary<string, object> data)
	{
		this._pushOpened = true;
	}
	#endregion
	#endregion
	#region Actions
	/// <summary>
	/// обработка входных событий для UIView
	/// </summary>
	/// <param name="action">Action.</param>
	private void OnAction(FVTAction action)
	{
		switch (action) {
		case FVTAction.CreateUIView:
			StartCoroutine(AsyncTrackApp(1));
			break;
		case FVTAction.CloseUIView:
			DoCloseUIView();
			break;
		case FVTAction.OpenApp:
			DoOpenApp();
			break;
		default:
			Debug.LogError("FVTSwitchAppController:OnAction not support " + action);
			break;
		}
	}

	/// <summary>
	/// Создание UIView приглашения отказаться от демо версии.
	/// </summary>
	private void DoCreateUIView()
	{
		if (this._uiView != null)
			return;
		string pathUI = "UI/SwitchAppUIView";
		if (Screen.width < Screen.height) {
			pathUI += "_P";
		}
		var prefab = Resources.Load (pathUI);
		if (prefab == null)
			return;
		// Сообщаем в аналитическую систему.
		string eventName = GetType().Name;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add ("action", "create");
		data.Add ("timeSinceStartup", Time.realtimeSinceStartup);
		Analytics.CustomEvent(eventName, data);

		this._uiView = Instantiate (prefab, Vector3.zero, Quaternion.identity) as GameObject;
		// если не удалось создать UIView, то закрываем его и перезапускаем приложение
		if (this._uiView == null)
			DoCloseUIView ();
	}
	
	/// <summary>
	/// Закрытие UIView.
	/// </summary>
	private void DoCloseUIView()
	{
		// Сообщаем в аналитическую систему.
		string eventName = GetType().Name;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add ("action", "close");
		data.Add ("timeSinceStartup", Time.realtimeSinceStartup);
		Analytics.CustomEvent(eventName, data);

		if (this._uiView != null)
			this._uiView = null;
		this.RestartLevel();
	}

	/// <summary>
	/// Переходим из демо версии к полной.
	/// </summary>
	private void DoOpenApp()
	{
		if (SysUtilsProxy.AppIsInstalled (_afvUrl)) {
			// Сообщаем в аналитическую систему.
			string eventName = GetType().Name;
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add ("action", "open");
			data.Add ("timeSinceStartup", Time.realtimeSinceStartup);
			Analytics.CustomEvent(eventName, data);

			SysUtilsProxy.OpenApp (_afvUrl, true);
		} else {
			this.DoCloseUIView ();
		}
	}
	#endregion

	#region Override methods
	/// <summary>
	/// Пробуждение объекта.
	/// </summary>
	protected override void DoAwake() {
		base.DoAwake ();
		//Дисконнект полной версии
		string mid = AppSettings.instance.appInfo.fullVersionAppId;
		if (String.IsNullOrEmpty(mid) || mid.Length < 9) 
		{
            Destroy(gameObject);
            return;
		}

		Messenger.AddListener<FVTAction> ("mg_fvtAction", OnAction);
		Messenger.AddListener<string, Dictionary<string, object>> ("mg_pnsNotification", OnPushOpened);
		this._afvUrl = AppSettings.instance.appInfo.GetFullVersionAppUrl();
		// Отслеживаем событие показа приглашения.
		if(__firstParce &&  SysUtilsProxy.AppIsInstalled (_afvUrl)) {
            StartCoroutine (AsyncTrackApp (5));
			return;
		}

	}

	/// <summary>
	/// Уничтожение объекта.
	/// </summary>
	protected override void DoDestroy() {
		// Отключение событий
		if (Messenger.eventTable.ContainsKey ("mg_fvtAction")) {
			Messenger.RemoveListener<FVTAction> ("mg_fvtAction",OnAction);
		}
		if (Messenger.eventTable.ContainsKey ("mg_pnsNotification")) {
			Messenger.RemoveListener<string, Dictionary<string, object>> ("mg_pnsNotification", OnPushOpened);
		}
        __firstParce = true;
		base.DoDestroy ();
	}

	private string _afvUrl = String.Empty;
	/// <summary>
	/// Срабатывает когда приложение теряет фокус.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus) 
	{
		// Игнорируем то что он не был в фокусе.
		if (pauseStatus) {
			return;
		}

		// только если установлено полная версия - то запуск AsyncTrackApp
		if(SysUtilsProxy.AppIsInstalled (_afvUrl)) {
			StartCoroutine(AsyncTrackApp(0));
			return;
		}
		// Если установлен UIView, то закрываем его.
		if (_uiView != null)
			DoCloseUIView ();
	}
	#endregion
}
