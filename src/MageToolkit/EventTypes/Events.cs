/*
 * String event names grouped by prefix, plus a second, upper-case set in PMEvents. Because they
 * are const, the strings are copied into callers at compile time. Matching is by exact,
 * case-sensitive text, so a changed value no longer pairs senders with listeners.
 */
using System;

namespace MageToolkit.EventTypes {
	public static class AMEvents {
		public const string sysRestartApp = "mg_SysRestartApp";
		/// <summary>
		/// Its value equals the type name of the MageAppUIViewMode enum.
		/// </summary>
		public const string uiViewMode = "MageAppUIViewMode";
		/// <summary>
		/// Obsolete duplicate with the same text, so senders using either name still match; using
		/// it produces a compiler warning.
		/// </summary>
		[ Obsolete( "use field uiViewMode" ) ]
		public const string UIViewMode = "MageAppUIViewMode";
		/// <summary>
		/// These values are the MageAppUIViewEvent member names prefixed with the type name, for
		/// example "MageAppUIViewEvent.CreateUIView". breakCloseUIView below has no such member and
		/// starts with a lower-case letter.
		/// </summary>
		public const string langUI = "MageAppUIViewEvent.LangUI";
		public const string beforeCreateUIView = "MageAppUIViewEvent.BeforeCreateUIView";
		public const string cancelCreateUIView = "MageAppUIViewEvent.CancelCreateUIView";
		public const string createUIView = "MageAppUIViewEvent.CreateUIView";
		public const string showUIView = "MageAppUIViewEvent.ShowUIView";
		public const string breakCloseUIView = "MageAppUIViewEvent.breakCloseUIView";
		public const string closeUIView = "MageAppUIViewEvent.CloseUIView";
		public const string afterCloseUIView = "MageAppUIViewEvent.AfterCloseUIView";
		/// <summary>
		/// From here on, values carry an mg_ prefix, except the two ads entries at the end, which
		/// use mtk_. The text often differs from the field name.
		/// </summary>
		public const string uiCameraSizeToUIView = "mg_uiCamSizeToUIView";
		public const string uiActiveMainSceneObjects = "mg_uiActiveMSObjects";
		public const string uiEnableMainScenario = "mg_uiEnableMainScenario";
		public const string uiStartScreenFading = "mg_uiStartFading";
		public const string uiRunScreenFading = "mg_uiRunFading";
		public const string uiEndScreenFading = "mg_uiEndFading";
		public const string uiSPTapActiveItem = "mg_uiSPTapActiveItem";
		public const string uiSPTapNavItem = "mg_uiSPTapNavItem";
		public const string uiSPLongTapNavItem = "mg_uiSPLongTapNavItem";
		public const string uiSPMoveFinished = "mg_uiSPMoveFinished";
		public const string pgShowUIView = "mg_pgShowUIView";
		public const string pgSuccess = "mg_pgSuccess";
		public const string pgReject = "mg_pgReject";
		public const string cpRemoteUpdateData = "mg_cpRemoteUpdateData";
		public const string cpStampAction = "mg_cpStampAction";
		public const string cpStampUpdate = "mg_cpStampUpdate";
		public const string cpBeforeCreateUIView = "mg_cpBeforeCreateUIView";
		public const string cpCancelCreateUIView = "mg_cpCancelCreateUIView";
		public const string cpCreateUIView = "mg_cpCreateUIView";
		public const string cpShowUIView = "mg_cpShowUIView";
		public const string cpCloseUIView = "mg_cpCloseUIView";
		public const string cpAfterCloseUIView = "mg_cpAfterCloseUIView";
		public const string fvtAction = "mg_fvtAction";
		public const string gfvBeforeCreateUIView = "mg_gfvBeforeCreateUIView";
		public const string gfvCancelCreateUIView = "mg_gfvCancelCreateUIView";
		public const string gfvCreateUIView = "mg_gfvCreateUIView";
		public const string gfvShowUIView = "mg_gfvShowUIView";
		public const string gfvCloseUIView = "mg_gfvCloseUIView";
		public const string gfvAfterCloseUIView = "mg_gfvAfterCloseUIView";
		public const string iapRequestProductData = "mg_iapReqProduct";
		public const string iapRequestProductDataComplete = "mg_iapReqProductComplete";
		public const string iapAction = "mg_iapAction";
		public const string iapActionComplete = "mg_iapActionComplete";
		public const string iapIdleRestored = "mg_iapIdleRestored";
		public const string iapBeforeCreateUIView = "mg_iapBeforeCreateUIView";
		public const string iapCancelCreateUIView = "mg_iapCancelCreateUIView";
		public const string iapCreateUIView = "mg_iapCreateUIView";
		public const string iapShowUIView = "mg_iapShowUIView";
		public const string iapCloseUIView = "mg_iapCloseUIView";
		/// <summary>
		/// Word order differs from the field name: this text ends in UIViewBeforeClose, and the
		/// next one ends in UIViewAfterClose.
		/// </summary>
		public const string iapBeforeCloseUIView = "mg_iapUIViewBeforeClose";
		public const string iapAfterCloseUIView = "mg_iapUIViewAfterClose";
		public const string iapUICommand = "mg_iapUICommand";
		public const string iapUICommandCanExecute = "mg_iapUICmdCanExecute";
		public const string iapUIPurchaseComplete = "mg_iapUIPurchaseComplete";
		public const string iapUnlockProductComplete = "mg_iapUnlockProductComplete";
		public const string pnsNotificationOpened = "mg_pnsNotification";
		public const string adChangeStateAppLink = "mg_adChangeStateAppLink";
		public const string adsShowUnityAds = "mtk_adsShowUnityAds";
		public const string adsShowResultUnityAds = "mtk_adsShowResultUnityAds";
	}

	/// <summary>
	/// Uses the same prefixes as AMEvents but different text. PMEvents.pgSuccess is "MG_PG_SUCCESS"
	/// while AMEvents.pgSuccess is "mg_pgSuccess", so an event sent with one constant never matches
	/// a listener that uses the other.
	/// </summary>
	public static class PMEvents {
		public const string gfvGetButtonDoTouch = "MG_GFV_BUTTON_DO_TOUCH";
		public const string gfvBeforeCloseUIView = "MG_GFV_BEFORE_CLOSE_UIVIEW";
		public const string gfvCloseUIView = "MG_GFV_CLOSE_UIVIEW";
		public const string cpOpenUIView = "MG_CP_OPEN_UIVIEW";
		public const string cpCloseUIView = "MG_CP_CLOSE_UIVIEW";
		public const string iapOpenUIView = "MG_IAP_OPEN_UIVIEW";
		public const string iapBeforeCloseUIView = "MG_IAP_BEFORE_CLOSE_UIVIEW";
		public const string iapCloseUIView = "MG_IAP_CLOSE_UIVIEW";
		public const string iapUnlockProductComplete = "MG_IAP_UNLOCK_PRODUCT_COMPLETE";
		public const string pgOpenUIView = "MG_PG_OPEN_UIVIEW";
		public const string pgSuccess = "MG_PG_SUCCESS";
		public const string pgReject = "MG_PG_REJECT";
		public const string pgCloseUIView = "MG_PG_CLOSE_UIVIEW";
	}
}
