/*
 * Review button that sets the ReviewView UI mode while it exists. On touch it logs analytics,
 * plays a click and opens the review request, optionally behind the parental gate. On destroy it
 * clears the mode flag and calls doneRequestReviewHandler.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;

[DisallowMultipleComponent]
public class MageReviewButton : BaseOpenUrlButton 
{
	public GameObject uiView;
	public Action<MonoBehaviour> doneRequestReviewHandler;

	private void OpenReview()
	{
		ReviewRequestProxy.OpenReview();
		// The view is destroyed after a wait rather than at once, and the field is cleared so
		// later touches are ignored.
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(1, () => {
			if (uiView != null) {
				Destroy(uiView);
				uiView = null;
			}
		}));
	}

	#region OVERRIDE
	protected override void DoAwake()
	{
		base.DoAwake();
		GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= MageAppUIViewMode.ReviewView;
	}
	
	protected override void DoTouch()
	{
		// Without a uiView, the touch is ignored entirely, analytics included.
		if (uiView == null) {
			return;
		}
		uaData["action"] = "touch";
		Analytics.CustomEvent(_uaOpenUrlEvent, uaData);
		if (widgetSettings.parentalGate) {
			GlobalSingletonBehaviour<AppState>.instance.parentalGateSvc.CreateUIView(delegate(MonoBehaviour p) {
				uaData["action"] = "open";
				Analytics.CustomEvent(_uaOpenUrlEvent, uaData);
				MgAudioHelper.Click();
				OpenReview();
			});
		} else {
			uaData["action"] = "open";
			Analytics.CustomEvent(_uaOpenUrlEvent, uaData);
			MgAudioHelper.Click();
			OpenReview();
		}
	}
	
	protected override void DoDestroy()
	{
		GlobalSingletonBehaviour<AppState>.instance.uiViewMode &= ~MageAppUIViewMode.ReviewView;
		if (doneRequestReviewHandler != null) {
			doneRequestReviewHandler.Invoke(this);
		}
		base.DoDestroy();
	}
	#endregion
}
