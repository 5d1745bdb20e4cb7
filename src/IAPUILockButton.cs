/*
 * Button that opens the purchase view for productName and hides itself once that product is
 * unlocked. DoAwake reads the IAP settings and checks the unlock at once. If the product is still
 * locked, it subscribes to view-close, action-complete and restore messages, each of which reruns
 * DoUnlockProduct. A touch, unless DoBreakTouch blocks it, broadcasts a before-create message and
 * requests the purchase or full-version view, optionally behind the parental gate; DoDestroy
 * removes the subscriptions.
 */
using UnityEngine;
using FullInspector;

/// <summary>
/// IAP UILock button.
/// </summary>
public class IAPUILockButton : ButtonWidget
{
	/// <summary>
	/// Set destroy behavior. True - Destroy GameObject.
	/// </summary>
	[InspectorCategory("IAP")]
	[InspectorOrder(3)]
	public bool forceUIContainer = true;
	/// <summary>
	/// The name of the product.
	/// </summary>
	[InspectorCategory("IAP")]
	[InspectorOrder(1)]
	public string productName;
	/// <summary>
	/// The parent UIView object that will be used for creation if you don't need ui view in primary scene.
	/// </summary>
	[InspectorMargin(12)]
	[InspectorCategory("IAP")]
	[InspectorOrder(2)]
	public GameObject parentInAppUIView;
	/// <summary>
	/// Async invocation DoUnlockProduct() in frames.
	/// </summary>
	[InspectorCategory("IAP")]
	[InspectorComment(CommentType.Info, "Повторный вызов DoUnlockProduct через asyncDelay фреймов. Если 0 то не вызывается( стандартное поведение)!")]
	[InspectorRange(0.0f, 900.0f)]
	[InspectorOrder(4)]
	public int asyncDelayRetryUnlock;

	#region private
	private InAppProducts _products;
	/// <summary>
	/// Copied from settings in DoAwake; it selects between the IAP and full-version message names
	/// for the whole lifetime of the button.
	/// </summary>
	private bool _iapEnable = true;
	private string _beforeCreateUIView = string.Empty;
	private string _cancelCreateUIView = string.Empty;
	/// <summary>
	/// Latches true once the product is unlocked, after which further checks return early and
	/// touches are refused.
	/// </summary>
	private bool __unlockProduct;
	private AppSettings.IAPSettings _iapSettings;

	/// <summary>
	/// Checks IAP purchase and do unlock. IAPEnable must be true.
	/// </summary>
	protected virtual void DoUnlockProduct(bool productRefreshed)
	{
		// productRefreshed is also the argument of mg_iapUIViewAfterClose, so a close that reports
		// false skips the check.
		if (__unlockProduct || !productRefreshed || string.IsNullOrEmpty(productName)) {
			return;
		}
		__unlockProduct = _products.GetUnlock(productName);
		if (__unlockProduct) {
			// Listeners such as IAPUILinkedLock match this broadcast on productName or on this
			// GameObject.
			Messenger.Broadcast("mg_iapUnlockProductComplete", productName, gameObject);
			if (_iapSettings.broadcastPMEvents) {
				PlayMakerFSM.BroadcastEvent("MG_IAP_UNLOCK_PRODUCT_COMPLETE");
			}
			if (gameObject != null) {
				gameObject.SetActive(false);
				// Deactivating first hides the button at once; Unity destroys it after a 0.2
				// second delay.
				Destroy(gameObject, 0.2f);
			}
		}
	}

	private void OnActionComplete(IAPAction command, string a_productName, bool didSucceed, string error)
	{
		// Disabled or inactive buttons ignore this callback; OnEnable repeats the check when they
		// come back.
		if (!enabled || !gameObject.activeSelf) {
			return;
		}
		if (!didSucceed) {
			return;
		}
		if (productName != a_productName) {
			return;
		}
		// Nothing and Close finish without buying anything, so only the other actions trigger the
		// check.
		if (command == IAPAction.Nothing || command == IAPAction.Close) {
			return;
		}
		DoUnlockProduct(true);
	}

	private void OnIdleRestored(bool checkProductId, string a_productName, bool didSucceed, string error)
	{
		if (!enabled || !gameObject.activeSelf) {
			return;
		}
		if (!didSucceed) {
			return;
		}
		// When checkProductId is false, the names are not compared and any successful restore
		// triggers the check.
		if (checkProductId && productName != a_productName) {
			return;
		}
		DoUnlockProduct(true);
	}

	private void DoCreateUIView()
	{
		// Needs a listener on the create message; without one, only an error is logged and no view
		// appears.
		if (_iapEnable) {
			if (Messenger.eventTable.ContainsKey("mg_iapCreateUIView")) {
				Messenger.Broadcast("mg_iapCreateUIView", productName, parentInAppUIView);
			} else {
				Debug.LogError((gameObject.name+":IAPUILockButton: Not config InApp!").AddTime());
			}
		} else {
			if (Messenger.eventTable.ContainsKey("mg_gfvCreateUIView")) {
				Messenger.Broadcast("mg_gfvCreateUIView", parentInAppUIView, gameObject);
			} else {
				Debug.LogError((gameObject.name+":IAPUILockButton: Not config Get Full Version !").AddTime());
			}
		}
	}
	#endregion

	#region public
	/// <summary>
	/// Simulate IWidgetDependency.
	/// </summary>
	/// <returns><c>true</c>, if dependency widget touches, <c>false</c> otherwise.</returns>
	public bool DependencyDoTouch()
	{
		// Runs the same gate and action as a normal touch and reports whether the touch went
		// through.
		if (DoBreakTouch()) {
			return false;
		}
		DoTouch();
		
		return true;
	}

	#endregion

	#region OVERRIDE
	protected override void DoAwake()
	{
		base.DoAwake();
		__unlockProduct = false;
		_iapSettings = AppSettings.instance.iap;
		_iapEnable = _iapSettings.enabled;
		_beforeCreateUIView = _iapEnable ? "mg_iapBeforeCreateUIView" : "mg_gfvBeforeCreateUIView";
		_cancelCreateUIView = _iapEnable ? "mg_iapCancelCreateUIView" : "mg_gfvCancelCreateUIView";
		_products = InAppProducts.instance;
		// The unlock check runs before any subscription. An already unlocked product returns here
		// with the button deactivated and scheduled for destruction, so no listeners are added.
		DoUnlockProduct(true);
		if (__unlockProduct) {
			return;
		}
		if (_iapEnable) {
			Messenger.AddListener<bool>("mg_iapUIViewAfterClose", DoUnlockProduct);
			Messenger.AddListener<IAPAction, string, bool, string>("mg_iapActionComplete", OnActionComplete);
			Messenger.AddListener<bool, string, bool, string>("mg_iapIdleRestored", OnIdleRestored);
		}
		// With forceUIContainer and no assigned parent, the view falls back to the app's global UI
		// container.
		if (parentInAppUIView == null && forceUIContainer) {
			parentInAppUIView = GlobalSingletonBehaviour<AppState>.instance.uiContainer;
		}
		if (asyncDelayRetryUnlock > 0) {
			// A positive asyncDelayRetryUnlock schedules one extra unlock check after that delay;
			// 0 schedules none.
			StartCoroutine(MgCoroutineHelper.WaitThenCallback(asyncDelayRetryUnlock, () => DoUnlockProduct(true)));
		}
	}
	
	protected override bool DoBreakTouch()
	{
		AppState state = GlobalSingletonBehaviour<AppState>.instance;
		// A touch is refused while any UI view is shown, while widgets are locked, once the
		// product is unlocked, or when no product is named.
		return state.isShowUIView || state.lockWidgets || __unlockProduct
			|| string.IsNullOrEmpty(productName);
	}

	protected override void DoTouch()
	{
		Messenger.Broadcast(_beforeCreateUIView);
		if (_iapSettings.broadcastPMEvents) {
			PlayMakerFSM.BroadcastEvent("MG_IAP_OPEN_UIVIEW");
		}
		// Behind the parental gate, the first delegate creates the view; the second sends the
		// close PlayMaker event and the matching cancel message.
		if (widgetSettings.parentalGate) {
			GlobalSingletonBehaviour<AppState>.instance.parentalGateSvc.CreateUIView(delegate(MonoBehaviour p) {
				DoCreateUIView();
			}, delegate(MonoBehaviour r) {
				if (_iapSettings.broadcastPMEvents) {
					PlayMakerFSM.BroadcastEvent("MG_IAP_CLOSE_UIVIEW");
				}
				Messenger.Broadcast(_cancelCreateUIView);
			});
		} else {
			DoCreateUIView();	
		}
	}

	protected override void DoDestroy()
	{
		// Subscriptions are made only when IAP is enabled, so removal is guarded by the same flag.
		if (_iapEnable) {
			if (Messenger.eventTable.ContainsKey("mg_iapUIViewAfterClose")) {
				Messenger.RemoveListener<bool>("mg_iapUIViewAfterClose", DoUnlockProduct);
			}
			if (Messenger.eventTable.ContainsKey("mg_iapActionComplete")) {
				Messenger.RemoveListener<IAPAction, string, bool, string>("mg_iapActionComplete", OnActionComplete);
			}
			if (Messenger.eventTable.ContainsKey("mg_iapIdleRestored")) {
				Messenger.RemoveListener<bool, string, bool, string>("mg_iapIdleRestored", OnIdleRestored);
			}
		}
	}
	#endregion

	#region Mono
	private void OnEnable()
	{
		// Rechecks on every enable, which covers purchases completed while the message handlers
		// ignored this inactive button.
		if (!__unlockProduct) {
			DoUnlockProduct(true);
		}
	}
	#endregion

}
