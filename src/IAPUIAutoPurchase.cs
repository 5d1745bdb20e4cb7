/*
 * Runs a purchase without user input. Once the purchase UI reports that this component's action
 * can execute, it sends that action for productId a single time, and one second after the matching
 * purchase-complete message it asks the UI to close. If the product is already unlocked on wake,
 * it registers nothing and asks to close after three seconds.
 */
using System.Collections.Generic;
using MTK.Services.IAP;
using UnityEngine;

public class IAPUIAutoPurchase : MonoBehaviour
{
	public IAPAction action = IAPAction.Purchase;

	public string productId = string.Empty;

	private bool __doPurchase;

	/// <summary>
	/// Starts true so that the first read queries InAppProducts. Once an unlock is seen it stays
	/// false and is not queried again.
	/// </summary>
	private bool _productLocked = true;

	private bool _doClose;

	protected bool productLocked
	{
		get
		{
			if (_productLocked)
			{
				_productLocked = !InAppProducts.instance.GetUnlock(productId);
			}
			return _productLocked;
		}
	}

	protected void OnCommandCanExecute(List<IAPAction> actions, bool aCanExecute)
	{
		// Both flags latch, so the command is sent at most once and never after closing has begun.
		if (__doPurchase || _doClose)
		{
			return;
		}
		if (aCanExecute && actions.Contains(action))
		{
			__doPurchase = true;
			Messenger.Broadcast<IAPAction, string>("mg_iapUICommand", action, productId);
		}
	}

	private void OnPurchaseComplete(string a_productId, bool success)
	{
		// Closing follows whether the purchase succeeded or failed, but only for this component's
		// product.
		if (_doClose || productId != a_productId)
		{
			return;
		}
		_doClose = true;
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(1f, () =>
		{
			Messenger.Broadcast<IAPAction, string>("mg_iapUICommand", IAPAction.Close, string.Empty);
		}));
	}

	private void Awake()
	{
		if (productLocked)
		{
			Messenger.AddListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", new Callback<List<IAPAction>, bool>(OnCommandCanExecute));
			Messenger.AddListener<string, bool>("mg_iapUIPurchaseComplete", new Callback<string, bool>(OnPurchaseComplete));
			return;
		}
		_doClose = true;
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(3f, () =>
		{
			Messenger.Broadcast<IAPAction, string>("mg_iapUICommand", IAPAction.Close, string.Empty);
		}));
	}

	private void OnDestroy()
	{
		if (Messenger.eventTable.ContainsKey("mg_iapUICmdCanExecute") && Messenger.eventTable["mg_iapUICmdCanExecute"] != null)
		{
			Messenger.RemoveListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", new Callback<List<IAPAction>, bool>(OnCommandCanExecute));
		}
		if (Messenger.eventTable.ContainsKey("mg_iapUIPurchaseComplete") && Messenger.eventTable["mg_iapUIPurchaseComplete"] != null)
		{
			Messenger.RemoveListener<string, bool>("mg_iapUIPurchaseComplete", new Callback<string, bool>(OnPurchaseComplete));
		}
	}
}
