/*
 * Logs a press and opens the store review request through ReviewRequestProxy. It sends the same
 * touch and open analytics events as its base and makes the same parental-gate choice.
 */
#region Imports
using UnityEngine;
using UnityEngine.Analytics;
#endregion

/// <summary>
/// Переход на страницу приложения в AppStore для добавления review.
/// </summary>
[DisallowMultipleComponent]
public class ReviewButton : BaseOpenUrlButton
{
    #region BaseOpenUrlButton

    /// <summary>
    /// Replaces the base DoTouch entirely, so GetUri is never called and its empty result does not
    /// stop the action.
    /// </summary>
    protected override void DoTouch()
    {
        uaData["action"] = "touch";
        Analytics.CustomEvent(_uaOpenUrlEvent, uaData);

        if (widgetSettings.parentalGate)
        {
            GlobalSingletonBehaviour<AppState>.instance.parentalGateSvc.CreateUIView(delegate(MonoBehaviour p) { 
                  uaData["action"] = "open";
                  Analytics.CustomEvent(_uaOpenUrlEvent, uaData);
                  ReviewRequestProxy.OpenReview();
            });
        }
        else
        {
            uaData["action"] = "open";
            Analytics.CustomEvent(_uaOpenUrlEvent, uaData);
            ReviewRequestProxy.OpenReview();
        }
    }

    #endregion
}
