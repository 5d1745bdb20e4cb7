/*
 * Connects the game's message bus to the billing store. It turns product-data, UI-view, close and
 * action messages into store purchases, restores and view changes, then broadcasts the results
 * back. DoAwake takes the InAppProducts singleton and registers the listeners, and Start then
 * initializes the store with every bundle of the non-free products. Successful purchases and
 * restores are recorded through InAppProducts.SetBundleAsBought. One purchase UI view at a time is
 * built from a language-specific prefab, and its view-mode bits stay in AppState.uiViewMode until
 * the view is released after a configurable close delay.
 */
using System;
using System.Collections.Generic;
using MTK.Services.IAP;
using UnityEngine;

public class IAPProxyController : GlobalSingletonBehaviour<IAPProxyController>
{
	/// <summary>
	/// Set while a store purchase is pending so that repeated requests are dropped. It is cleared
	/// by the purchase callback or by ResetState, which also runs when the UI view is released.
	/// </summary>
	private bool __purchaseInProcess;
	private bool _useValidation;
	private bool _isInfoShared;
	private MgLocalPrefs _localPrefs;
	private const string _useValidationKey = "IAPProxyController_useValidation";
	private const string _lastCountryCodeKey = "IAPProxyController_lastCountryCode";
	private InAppProducts _InAppProducts;
	private MageAppUIViewMode _iapUIViewMode;
	private GameObject _iapUIViewInstance;
	private bool __requestUpdatePurchase = true;
	/// <summary>
	/// Product bought by the plain Purchase action; it is recorded when a UI view is created.
	/// </summary>
	private string __activeProductName = string.Empty;
	/// <summary>
	/// Guards CloseInAppUIView against a second close while the delayed release is still waiting.
	/// </summary>
	private bool __isclosing;

	private MgLocalPrefs localPrefs
	{
		get
		{
			if (_localPrefs == null)
			{
				_localPrefs = MgLocalPrefs.instance;
			}
			return _localPrefs;
		}
	}

	public bool IsInitialized
	{
		get { return StandIn.Billing.Store.IsInitialized; }
	}

	public void Initialize(List<IAPProduct> products, string store_name = null)
	{
		List<string> bundles = new List<string>();
		// Flattens every bundle of every product into one list, so a product with several tiers
		// gives each of its bundles to store initialization.
		products.ForEach(p => bundles.AddRange(p.GetAllBundles()));
		StandIn.Billing.Store.Initialize(bundles, null);
	}

	public void RestoreProducts()
	{
		StandIn.Billing.Store.Restore(OnRestored);
	}

	private void OnRestored(IEnumerable<string> bought)
	{
		// Each bundle the store reports as owned is marked bought, and the completion message goes
		// out only when a listener is registered for it.
		foreach (string bundle in bought)
		{
			_InAppProducts.SetBundleAsBought(bundle);
		}
		if (Messenger.eventTable.ContainsKey("mg_iapActionComplete"))
		{
			Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete", IAPAction.Restore, string.Empty, true, "forceFlag");
		}
	}

	public void DoPurchase(string productName)
	{
		// A second call while a purchase is pending returns without a broadcast, so callers get
		// one completion message for the first request only.
		if (__purchaseInProcess)
		{
			return;
		}
		__purchaseInProcess = true;
		StandIn.Billing.Store.Purchase(_InAppProducts.GetInAppProductID(productName), (bundle, didSucceed, error) =>
		{
			// The flag is cleared before the broadcast, so a listener of the completion message
			// can start a new purchase. The product name, not the bundle, is reported back.
			__purchaseInProcess = false;
			if (didSucceed)
			{
				_InAppProducts.SetBundleAsBought(bundle);
			}
			Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete", IAPAction.Purchase, productName, didSucceed, error);
		});
	}

	private void OnRequestProductData()
	{
		// Reports only whether the store has finished initializing; no product data is sent.
		Messenger.Broadcast<bool>("mg_iapReqProductComplete", IsInitialized);
	}

	private void OnCreateUIView(string activeProductName, GameObject parentUIView)
	{
		bool created = false;
		if (CreateInAppUIView(activeProductName, parentUIView))
		{
			__activeProductName = activeProductName;
			created = true;
		}
		Messenger.Broadcast<bool>("mg_iapShowUIView", created);
	}

	private void OnCloseUIView(bool refreshBoughtProducts)
	{
		CloseInAppUIView(refreshBoughtProducts);
	}

	public void OnAction(IAPAction cmd, string productId)
	{
		// Purchase buys the product that opened the UI view and ignores productId. PurchasePick
		// buys the given productId. Restore ignores both, and other actions are not handled here.
		switch (cmd)
		{
			case IAPAction.Restore:
				RestoreProducts();
				break;
			case IAPAction.Purchase:
				DoPurchase(__activeProductName);
				break;
			case IAPAction.PurchasePick:
				DoPurchase(productId);
				break;
		}
	}

	private void ResetState()
	{
		__purchaseInProcess = false;
	}

	protected override void DoAwake()
	{
		base.DoAwake();
		ResetState();
		_InAppProducts = InAppProducts.instance;
		// These listeners are removed in DoDestroy under the same event names and signatures.
		Messenger.AddListener("mg_iapReqProduct", new Callback(OnRequestProductData));
		Messenger.AddListener<string, GameObject>("mg_iapCreateUIView", new Callback<string, GameObject>(OnCreateUIView));
		Messenger.AddListener<bool>("mg_iapCloseUIView", new Callback<bool>(OnCloseUIView));
		Messenger.AddListener<IAPAction, string>("mg_iapAction", new Callback<IAPAction, string>(OnAction));
	}

	protected override void DoDestroy()
	{
		// Removal is attempted only for events still present in the table.
		if (Messenger.eventTable.ContainsKey("mg_iapReqProduct"))
		{
			Messenger.RemoveListener("mg_iapReqProduct", new Callback(OnRequestProductData));
		}
		if (Messenger.eventTable.ContainsKey("mg_iapCreateUIView"))
		{
			Messenger.RemoveListener<string, GameObject>("mg_iapCreateUIView", new Callback<string, GameObject>(OnCreateUIView));
		}
		if (Messenger.eventTable.ContainsKey("mg_iapCloseUIView"))
		{
			Messenger.RemoveListener<bool>("mg_iapCloseUIView", new Callback<bool>(OnCloseUIView));
		}
		if (Messenger.eventTable.ContainsKey("mg_iapAction"))
		{
			Messenger.RemoveListener<IAPAction, string>("mg_iapAction", new Callback<IAPAction, string>(OnAction));
		}
		base.DoDestroy();
	}

	private string IAPMetaInfoToCodeCountry(string info)
	{
		// Example: "xx_US@yy" splits into xx, US and yy, and US is returned. "_US" leaves the
		// single token US, so an empty string is returned.
		string[] parts = info.Split(new char[] { '_', '@' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts != null && parts.Length >= 2)
		{
			return parts[1];
		}
		return string.Empty;
	}

	public void ReceiveMageIAPMetaInfo(string info)
	{
		if (string.IsNullOrEmpty(info))
		{
			return;
		}
		string country = IAPMetaInfoToCodeCountry(info);
		DebugUILog("IAPProxyController: Received IAP info:", info, "  Country: ", country);
		if (string.IsNullOrEmpty(country))
		{
			DebugUILog("IAPProxyController: ReceiveMageIAPMetaInfo: county string is empty.");
			return;
		}
		// The code is converted with UN passed as the fallback and stored under
		// _lastCountryCodeKey as an int. Products are updated only when the value actually
		// changes.
		_InAppProducts.CountryCode = MgUnityExtension.ConvertToEnum<MageAppCountryCode>(country, MageAppCountryCode.UN);
		localPrefs.SetInt(_lastCountryCodeKey, (int)_InAppProducts.CountryCode);
		localPrefs.Save(true);
		DebugUILog("IAPProxyController: Saved Country Code:", _InAppProducts.CountryCode.ToString());
	}

	private void Start()
	{
		// Runs after DoAwake, so _InAppProducts is already set. Only non-free products reach the
		// store.
		_InAppProducts.DoRunInit();
		Initialize(_InAppProducts.GetInAppProducts(), null);
	}

	public MageAppUIViewMode iapUIViewMode
	{
		get { return _iapUIViewMode; }
	}

	private bool CreateInAppUIView(string productId, GameObject parentUIView)
	{
		AppSettings settings = AppSettings.instance;
		// In the free build, if the full version is already installed, the full-version view is
		// requested instead and no purchase view is made.
		if (settings.appInfo.activeAppType == MageAppType.free && SysUtilsProxy.AppIsInstalled(settings.appInfo.GetFullVersionAppUrl()))
		{
			Messenger.Broadcast<FVTAction>("mg_fvtAction", FVTAction.CreateUIView);
			return false;
		}
		// Only one purchase view may exist: a live instance or any recorded view mode refuses a
		// new one.
		if (_iapUIViewInstance != null || _iapUIViewMode != MageAppUIViewMode.None)
		{
			return false;
		}
		// The prefab path is looked up by the current language, with the default UI language
		// passed as the fallback key.
		GameObject prefab = Resources.Load(MgUnityExtension.SafeGetByDefKey<MageAppUILang, string>(AppSettings.instance.iap.uriPrefabs, AppState.instance.currentLang, AppSettings.instance.ui.defaultLang)) as GameObject;
		if (prefab == null)
		{
			return false;
		}
		_iapUIViewInstance = Instantiate<GameObject>(prefab);
		_iapUIViewMode = AppSettings.instance.iap.uiViewMode;
		// The view's mode bits are OR-ed into the global mode here and cleared again with AND-NOT
		// in RealaseInAppUIView.
		AppState.instance.uiViewMode |= _iapUIViewMode;
		_iapUIViewInstance.name = prefab.name;
		if (parentUIView)
		{
			// Assigning transform.parent keeps the world position, so local position and scale are
			// reset to the prefab's to place the view relative to its parent.
			_iapUIViewInstance.transform.parent = parentUIView.transform;
			_iapUIViewInstance.transform.localPosition = prefab.transform.localPosition;
			_iapUIViewInstance.transform.localScale = prefab.transform.localScale;
		}
		__activeProductName = productId;
		return true;
	}

	private void CloseInAppUIView(bool refreshedPurchases)
	{
		if (__isclosing)
		{
			return;
		}
		__isclosing = true;
		// A coroutine cannot start on an inactive GameObject, so the object is reactivated first.
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		Messenger.Broadcast<bool>("mg_iapUIViewBeforeClose", refreshedPurchases);
		AppSettings.IAPSettings settings = AppSettings.instance.iap;
		if (settings.broadcastPMEvents)
		{
			PlayMakerFSM.BroadcastEvent("MG_IAP_BEFORE_CLOSE_UIVIEW");
		}
		// Release waits timeWaitBeforeClose, which gives listeners of the before-close message
		// time to react. The closing flag is cleared only after the after-close message.
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(settings.timeWaitBeforeClose, () =>
		{
			RealaseInAppUIView();
			Messenger.Broadcast<bool>("mg_iapUIViewAfterClose", refreshedPurchases);
			if (settings.broadcastPMEvents)
			{
				PlayMakerFSM.BroadcastEvent("MG_IAP_CLOSE_UIVIEW");
			}
			__isclosing = false;
		}));
	}

	public bool RealaseInAppUIView()
	{
		// Also clears the pending-purchase flag, so a later DoPurchase is accepted even if an
		// earlier store callback has not returned.
		ResetState();
		AppState appState = AppState.instance;
		appState.uiViewMode &= ~_iapUIViewMode;
		// Returns true when no view mode was recorded before this call.
		bool wasNone = _iapUIViewMode == MageAppUIViewMode.None;
		_iapUIViewMode = MageAppUIViewMode.None;
		if (_iapUIViewInstance != null)
		{
			Destroy(_iapUIViewInstance);
			_iapUIViewInstance = null;
		}
		return wasNone;
	}

	private static void DebugUILog(params string[] text)
	{
	}

	public static string[] GetSharedInfo()
	{
		return null;
	}
}
