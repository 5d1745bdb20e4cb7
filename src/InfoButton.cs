/*
 * Opens an information view behind a screen fade when pressed. DoTouch goes through the parental
 * gate when it is enabled and otherwise calls OnAction directly. OnAction fades out, waits, then
 * either instantiates a prefab chosen by language and orientation or broadcasts a request for a
 * listener to build the view, and finally fades back in. DoStart fills a missing parent from
 * AppState's UI container, and DoBreakTouch also refuses presses while a UI view is shown.
 */
#region Imports
using System;
using System.Collections.Generic;

using FullInspector;
using UnityEngine;
using Mage.Effects;
#endregion

/// <summary>
/// Базовый класс для InfoButton
/// </summary>
[DisallowMultipleComponent]
public class InfoButton : ButtonWidget
{
    #region UIPrefabSetting
    [Serializable]
    public class InfoButtonSettings : BaseObject
    {
        [InspectorOrder (1)]
        public bool customInfoUIView = true;
        [ShowInInspector]
        [InspectorOrder (3)]
        [InspectorShowIf("customInfoUIView")]
        public Dictionary<MageAppUILang, string> UriPrefabs
        { 
            get
            {
                // A null or empty map is refilled on read with the same path for en and ru.
                if (_uriPrefabs == null || _uriPrefabs.Count < 1)
                {
                    _uriPrefabs = new Dictionary<MageAppUILang, string>
                    {
                        { MageAppUILang.en, "UI/InfoUIViewControl" },
                        { MageAppUILang.ru, "UI/InfoUIViewControl" }
                    };
                }
                return _uriPrefabs;
            }
            set
            {
                _uriPrefabs = value;
            }
        }
        [SerializeField]
        [InspectorHidePrimary]
        [InspectorOrder (5.5f)]
        private Dictionary<MageAppUILang, string> _uriPrefabs;
        [InspectorOrder (2)]
        [InspectorShowIf("customInfoUIView")]
        [InspectorComment(FullInspector.CommentType.Info, "Необходимо сбрасывать значение флага infoUIViewMode при закрытии infoUIView, например скриптом CloseUIView")]
        public MageAppUIViewMode infoUIViewMode = MageAppUIViewMode.InfoView;

        [InspectorOrder (4)]
        public GameObject parentUIView = null;
        [InspectorOrder (5.1f)]
        public float fadingOutTime = 0.5f;
        [InspectorOrder (5.2f)]
        public float fadingInTime = 0.5f;
    }
    #endregion

    #region CreateUIView
    private bool CreateUIView(GameObject parentUIView)
    {
        // The path is looked up for the current language, with the default UI language passed as
        // the fallback key. On a portrait screen such as 1080 × 1920, "UI/InfoUIViewControl"
        // becomes "UI/InfoUIViewControl_P".
        string infoUIViewPath = infoSettings.UriPrefabs.SafeGetByDefKey(GlobalSingletonBehaviour<AppState>.instance.currentLang, AppSettings.instance.ui.defaultLang);
        if (Screen.width < Screen.height) //NOTE: Portrait orientation
        {
            infoUIViewPath += "_P";
        }
        GameObject prefInfoUIView = Resources.Load(infoUIViewPath) as GameObject;
        // A missing prefab returns false before the view mode is changed.
        if (prefInfoUIView == null) return false;

        GameObject cloneInfoUIView = GameObject.Instantiate(prefInfoUIView);
        // The mode is set with |=, so other modes already active stay on.
        GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= infoSettings.infoUIViewMode;
        // Unity names instances with a "(Clone)" suffix; restoring the prefab name removes it.
        cloneInfoUIView.name = prefInfoUIView.name;

        if (parentUIView)
        {
            cloneInfoUIView.transform.parent = parentUIView.transform;
            // Setting transform.parent keeps the world position, so local position and scale are
            // copied from the prefab to place the view as authored under its parent.
            cloneInfoUIView.transform.localPosition = prefInfoUIView.transform.localPosition;
            cloneInfoUIView.transform.localScale = prefInfoUIView.transform.localScale;
        }
        return true;
    }
    #endregion

    #region MonoBehaviour

    [InspectorCategory("Action")]
    [InspectorHeader("Настройки InfoView")]
    [InspectorMargin(18)]
    public InfoButtonSettings infoSettings = null;

    protected void OnAction()
    {
        MgScreenFaderController.Run(MageAppFadingMode.OutContinued, infoSettings.fadingOutTime);
        // The view is built 0.25 s after the fade-out time, which gives 0.75 s with the default
        // 0.5.
        StartCoroutine(MgCoroutineHelper.WaitThenCallback(infoSettings.fadingOutTime + 0.25f, delegate
        {
            if (infoSettings.customInfoUIView)
            {
                CreateUIView(infoSettings.parentUIView);
            }
            else
            {
                // The broadcast is sent only when the event table already has an entry for this
                // event.
                if (Messenger.eventTable.ContainsKey("mg_cpCreateUIView"))
                {
					Messenger.Broadcast<GameObject>("mg_cpCreateUIView", infoSettings.parentUIView);
                }
            }

            MgScreenFaderController.Run(MageAppFadingMode.In, infoSettings.fadingInTime);
        }));
    }

    protected override void DoStart()
    {
		if (infoSettings.parentUIView == null)
		{
			var uiContainer = GlobalSingletonBehaviour<AppState>.instance.uiContainer;
			if (uiContainer)
			{
				infoSettings.parentUIView = uiContainer;
			}
		}
    }

    protected override bool DoBreakTouch()
    {
        return (
            !widgetSettings.canExecute || 
            GlobalSingletonBehaviour<AppState>.instance.isShowUIView ||  //NOTE: issue: Multitouch menu related 
            GlobalSingletonBehaviour<AppState>.instance.lockWidgets
        );
    }

    protected override void DoTouch()
    {
        if (widgetSettings.parentalGate)
        {
            // The second gate callback is empty, so only the first one leads to OnAction.
            GlobalSingletonBehaviour<AppState>.instance.parentalGateSvc.CreateUIView(delegate(MonoBehaviour p) { OnAction(); }, delegate(MonoBehaviour r) { });
        }
        else
        {
            OnAction();
        }
    }

    #endregion
}
