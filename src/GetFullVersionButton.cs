using System;
using System.Collections.Generic;
using FullInspector;
#if MAGE_PM
using HutongGames.PlayMaker;
#endif
using UnityEngine;
using UnityEngine.Analytics;

[DisallowMultipleComponent]
public class GetFullVersionButton : ButtonWidget
{
    [InspectorCategory("Action")]
    public bool checkFullVersion = true;
    [InspectorMargin(16)]
    [InspectorHeader("Переход в стор на полную версию приложения")]
    [InspectorCategory("Action")]
    public bool checkShowUIView = false;
    [InspectorTooltip("Если false то позволяет блокировать обработку Touch через AppState.instance.lockWidgets")]
    [InspectorCategory("Action")]
    public bool ignoreLockWidget = false;
    [InspectorTooltip("Отпралять сообщение в PM: MG_GFV_BUTTON_DO_TOUCH")]
    [InspectorShowIf("usingPlayMaker")]
    [InspectorCategory("Action")]
    public bool broadcastDoTouchPMEvent = false;

    bool StartFVT()
    {
        AppSettings appSettings = AppSettings.instance;
        if (appSettings.appInfo.trackFullVersion && SysUtilsProxy.AppIsInstalled(appSettings.appInfo.GetFullVersionAppUrl()))
        {
            Messenger.Broadcast<FVTAction>("mg_fvtAction", FVTAction.CreateUIView);
            return true;
        }
        return false;
    }

    protected override bool DoBreakTouch()
    {
        AppState appState = GlobalSingletonBehaviour<AppState>.instance;

        if ((checkShowUIView && appState.isShowUIView)
            || !widgetSettings.canExecute
            || (!ignoreLockWidget && appState.lockWidgets)
            || (checkFullVersion && StartFVT()))
        {
            return true;
        }

        return false;
    }

    protected override void DoTouch()
    {
        string eventName = GetType().Name;

        string targetName = gameObject.name;
        GameObject senderEvent = GlobalSingletonBehaviour<GFVController>.instance.senderEvent;
        string sender = string.Empty;
        if (senderEvent != null)
        {
            sender = senderEvent.name;
#if UNITY_ANALYTICS
            eventName += "-" + sender;
#endif
        }

#if UNITY_ANALYTICS
        sender = sender.ToUnityAnalytics();
        targetName = targetName.ToUnityAnalytics();
        Analytics.CustomEvent(eventName, new Dictionary<string, object> { { "target", targetName }, { "action", "touch" } });
#endif

        if (widgetSettings.parentalGate)
        {
            GlobalSingletonBehaviour<AppState>.instance.parentalGateSvc.CreateUIView(p =>
            {
#if UNITY_ANALYTICS
                Analytics.CustomEvent(eventName, new Dictionary<string, object> { { "target", targetName }, { "action", "open" } });
#endif
                MgCommonUtils.OpenUriWithAudit(this, AppSettings.instance.appInfo.GetFullVersionUri());
                Messenger.Broadcast("mg_gfvCloseUIView");
                if (broadcastDoTouchPMEvent)
                {
                    PlayMakerFSM.BroadcastEvent("MG_GFV_BUTTON_DO_TOUCH");
                }
            });
        }
        else
        {
#if UNITY_ANALYTICS
            Analytics.CustomEvent(eventName, new Dictionary<string, object> { { "target", targetName }, { "action", "open" } });
#endif
            MgCommonUtils.OpenUriWithAudit(this, AppSettings.instance.appInfo.GetFullVersionUri());
            Messenger.Broadcast("mg_gfvCloseUIView");
            if (broadcastDoTouchPMEvent)
            {
                PlayMakerFSM.BroadcastEvent("MG_GFV_BUTTON_DO_TOUCH");
            }
        }
    }
}
