using System;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;
using UnityEngine.Analytics;

[DisallowMultipleComponent]
public class GFVCloseView : ButtonWidget
{
    [InspectorMargin(16)]
    [InspectorHeader("Закрытие Get Full Version UIView:")]
    [InspectorCategory("Action")]
    public bool callUnloadAssets = false;

    protected override bool DoBreakTouch()
    {
        bool result = base.DoBreakTouch();
        if (!result)
        {
            result = GlobalSingletonBehaviour<GFVController>.instance.isClosingView;
        }
        return result;
    }

    protected override void DoTouch()
    {
        if (GlobalSingletonBehaviour<GFVController>.instance.isClosingView)
        {
            return;
        }
#if MAGE_ANALYTICS
        Analytics.CustomEvent(typeof(GetFullVersionButton).Name, new Dictionary<string, object> { { "action", "close" } });
#endif
        Messenger.Broadcast("mg_gfvCloseUIView");
    }

    protected override void DoDestroy()
    {
        if (callUnloadAssets)
        {
            Resources.UnloadUnusedAssets();
        }
    }

    // Обработка клавиши Android "Back"
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && !GlobalSingletonBehaviour<AppState>.instance.isShowParentalGate)
        {
            Input.ResetInputAxes();
            Touch();
        }
    }
}
