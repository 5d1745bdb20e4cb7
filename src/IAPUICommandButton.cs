/*
 * A button widget that sends one IAP UI command when touched: Close, opening the full-version
 * page, or a purchase-type action carrying productName, optionally behind a parental gate. Its
 * canExecute flag follows mg_iapUICmdCanExecute messages that list its action. Touches are also
 * blocked by AppState.lockWidgets unless ignoreLockWidgets is set or the action is Close. A
 * PurchasePick button removes itself once its product reports unlocked, checked on wake and, if
 * enabled, on idle-restore messages.
 */
using System.Collections.Generic;
using FullInspector;
using MTK.Services.IAP;
using UnityEngine;

public class IAPUICommandButton : ButtonWidget
{
	[InspectorHeader("Параметры IAP:")]
	[InspectorMargin(16)]
	[InspectorOrder(0)]
	[InspectorCategory("IAP")]
	public IAPAction action;

	[InspectorOrder(2)]
	[InspectorCategory("IAP")]
	public string productName = string.Empty;

	[InspectorCategory("IAP")]
	[InspectorOrder(3)]
	public bool checkIdleUnlockProduct;

	[InspectorTooltip("Если true то обрабатывает Esc")]
	[InspectorCategory("IAP")]
	[InspectorOrder(4)]
	[InspectorShowIf("isAllowHookEsc")]
	public bool hookEsc;

	[InspectorMargin(16)]
	[InspectorOrder(5)]
	[InspectorCategory("IAP")]
	[InspectorTooltip("Если false то позволяет блокировать обработку Touch через AppState.instance.lockWidgets")]
	public bool ignoreLockWidgets;

	[SerializeField]
	[InspectorHidePrimary]
	private string _iosProductId;

	[InspectorHidePrimary]
	[SerializeField]
	private string _googleProductId;

	[InspectorHidePrimary]
	[SerializeField]
	private string _amazonProductId;

	private bool __unlockProduct;

	private bool isPurchasePick
	{
		get { return action == IAPAction.PurchasePick; }
	}

	private bool isAllowHookEsc
	{
		get { return action == IAPAction.Close; }
	}

	protected void DoCheckUnlockProduct()
	{
		// Latches: after the product is seen unlocked, the check is skipped. The GameObject is
		// deactivated at once, because Destroy takes effect only later in the frame.
		if (__unlockProduct)
		{
			return;
		}
		__unlockProduct = InAppProducts.instance.GetUnlock(productName);
		if (__unlockProduct && gameObject != null)
		{
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
	}

	protected virtual void OnCommandCanExecute(List<IAPAction> actions, bool aCanExecute)
	{
		if (actions.Contains(action))
		{
			widgetSettings.canExecute = aCanExecute;
		}
	}

	private void OnIdleRestored(bool checkProductId, string a_productName, bool didSucceed, string error)
	{
		// With checkProductId false, any successful restore triggers a recheck; with it true, only
		// the matching product name does. Disabled or inactive buttons ignore the message.
		if (!didSucceed || (checkProductId && productName != a_productName))
		{
			return;
		}
		if (!enabled || !gameObject.activeSelf)
		{
			return;
		}
		DoCheckUnlockProduct();
	}

	protected override bool DoBreakTouch()
	{
		bool breakTouch = !widgetSettings.canExecute;
		// Close buttons stay usable while widgets are locked, so the view can still be dismissed.
		if (action != IAPAction.Close)
		{
			breakTouch |= !ignoreLockWidgets && AppState.instance.lockWidgets;
		}
		return breakTouch;
	}

	protected override void DoTouch()
	{
		switch (action)
		{
			case IAPAction.Close:
				Messenger.Broadcast<IAPAction, string>("mg_iapUICommand", action, string.Empty);
				break;
			case IAPAction.PurchaseFull:
				if (widgetSettings.parentalGate)
				{
					// With the parental gate on, opening the page and closing both wait for the
					// gate's callback.
					AppState.instance.parentalGateSvc.CreateUIView(p =>
					{
						Application.OpenURL(AppSettings.instance.appInfo.GetFullVersionUri());
						Messenger.Broadcast<IAPAction, string>("mg_iapUICommand", IAPAction.Close, string.Empty);
					});
					break;
				}
				Application.OpenURL(AppSettings.instance.appInfo.GetFullVersionUri());
				Messenger.Broadcast<IAPAction, string>("mg_iapUICommand", IAPAction.Close, string.Empty);
				break;
			default:
				if (widgetSettings.parentalGate)
				{
					AppState.instance.parentalGateSvc.CreateUIView(p =>
					{
						Messenger.Broadcast<IAPAction, string>("mg_iapUICommand", action, productName);
					});
					break;
				}
				Messenger.Broadcast<IAPAction, string>("mg_iapUICommand", action, productName);
				break;
		}
	}

	protected override void DoAwake()
	{
		base.DoAwake();
		// Non-pick buttons start disabled and wait for a can-execute message. A pick button keeps
		// its setting but may destroy itself here if its product is already unlocked.
		if (action == IAPAction.PurchasePick)
		{
			DoCheckUnlockProduct();
			if (checkIdleUnlockProduct)
			{
				Messenger.AddListener<bool, string, bool, string>("mg_iapIdleRestored", new Callback<bool, string, bool, string>(OnIdleRestored));
			}
		}
		else
		{
			widgetSettings.canExecute = false;
		}
		Messenger.AddListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", new Callback<List<IAPAction>, bool>(OnCommandCanExecute));
	}

	protected override void DoDestroy()
	{
		if (Messenger.eventTable.ContainsKey("mg_iapUICmdCanExecute"))
		{
			Messenger.RemoveListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", new Callback<List<IAPAction>, bool>(OnCommandCanExecute));
		}
		if (action == IAPAction.PurchasePick && checkIdleUnlockProduct && Messenger.eventTable.ContainsKey("mg_iapIdleRestored"))
		{
			Messenger.RemoveListener<bool, string, bool, string>("mg_iapIdleRestored", new Callback<bool, string, bool, string>(OnIdleRestored));
		}
	}

	private void Update()
	{
		if (action == IAPAction.Close && hookEsc && Input.GetKeyUp(KeyCode.Escape))
		{
			// The Escape press is consumed even when the button cannot execute.
			Input.ResetInputAxes();
			if (!widgetSettings.canExecute)
			{
				return;
			}
			Touch();
		}
	}
}
