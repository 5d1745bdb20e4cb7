/*
 * Turns a button press into opening a link and reports each stage to Unity Analytics. Subclasses
 * supply the target through GetUri. DoTouch, called by ButtonWidget once a press passes its
 * checks, asks for the target, logs "touch", and then either opens the link directly or hands the
 * opening to the parental gate. One dictionary, built in DoAwake, is reused for the create, touch,
 * open and destroy events by changing only its "action" entry.
 */
#region Imports
using FullInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Object = UnityEngine.Object;
#endregion

/// <summary>
/// Базовый класс для OpenUrlButton, производные должны переопределить GetUri и выполнить логику выбора uri для конкретной ситуации
/// </summary>
public class BaseOpenUrlButton : ButtonWidget
{
    #region MonoBehaviour

    [InspectorCategory ("Action")]
	[InspectorTooltip ("Если false то позволяет блокировать обработку Touch через AppState.instance.lockWidgets")]
    [InspectorMargin (16)]
    public bool ignoreLockWidget = false;
    protected string _uaOpenUrlEvent = "BaseOpenUrlButton";
    protected string _fullName = "empty";
    protected Dictionary<string, object> uaData = null;

    public virtual string GetUri()
    {
        return string.Empty;
    }

    protected override void DoAwake()
    {
        // The runtime type name becomes the event name, so each subclass reports under its own
        // name.
        _uaOpenUrlEvent = GetType().Name;
        _fullName =  gameObject.GetFullName();
        uaData = new Dictionary<string, object>
        {
            { "action", "create" },
            { "sender", _fullName }
        };
        Analytics.CustomEvent(_uaOpenUrlEvent, uaData);
    }

    protected override void DoDestroy()
    {
        uaData["action"] = "destroy";
        Analytics.CustomEvent(_uaOpenUrlEvent, uaData);
    }

    protected override bool DoBreakTouch()
    {
        // A press is dropped when widgets are globally locked, unless ignoreLockWidget is set, or
        // when canExecute is false.
        return (
            (!ignoreLockWidget &&  GlobalSingletonBehaviour<AppState>.instance.lockWidgets) ||
            !widgetSettings.canExecute
        );
    }

    protected override void DoTouch()
    {
        string currentUri = GetUri();
        // With an empty URI nothing is logged or opened, not even the touch event.
        if (String.IsNullOrEmpty(currentUri)) return;

        uaData["action"] = "touch";
        Analytics.CustomEvent(_uaOpenUrlEvent, uaData);

        if (widgetSettings.parentalGate)
        {
            GlobalSingletonBehaviour<AppState>.instance.parentalGateSvc.CreateUIView(delegate (MonoBehaviour p) {
                uaData["action"] = "open";
                Analytics.CustomEvent(_uaOpenUrlEvent, uaData);
                MgCommonUtils.OpenUriWithAudit(this, currentUri);
            });
        }
        else
        {
            uaData["action"] = "open";
            Analytics.CustomEvent(_uaOpenUrlEvent, uaData);
            MgCommonUtils.OpenUriWithAudit(this, currentUri);
        }
    }

    #endregion
}
