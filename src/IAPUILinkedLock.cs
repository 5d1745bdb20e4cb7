/*
 * Removes a lock overlay once its product counts as unlocked. At Awake and on each OnEnable it
 * asks InAppProducts about productId. It also listens for the unlock broadcast and matches the
 * sender by productId or, when productId is empty, by the sender's lock button object.
 */
using UnityEngine;

/// <summary>
/// IAP UILinked lock.
/// </summary>
public class IAPUILinkedLock : MonoBehaviour
{
	/// <summary>
	/// The lock button.
	/// </summary>
	public GameObject lockButton;
	/// <summary>
	/// The product identifier.
	/// </summary>
	public string productId;

	#region private
	/// <summary>
	/// Set only by DoCheckUnlockProduct; once true, both handlers return early.
	/// </summary>
	bool __unlockProduct;
	
	private void DoUnlockProductComplete(string p_productId, GameObject p_lockButton)
	{
		if (__unlockProduct) {
			return;
		}
		if (!string.IsNullOrEmpty(productId)) {
			if (productId==p_productId) {
				Destroy(gameObject);
			}
		}
		else if (lockButton!=null && lockButton==p_lockButton) {	
			Destroy(gameObject);
		}
	}

	private void DoCheckUnlockProduct()
	{
		if (__unlockProduct) {
			return;
		}
		if (!string.IsNullOrEmpty(productId)) {
			__unlockProduct = InAppProducts.instance.GetUnlock(productId);
			if (__unlockProduct && gameObject!=null) {
				gameObject.SetActive(false);
				Destroy(gameObject);
			}
		}
	}
	#endregion
	
	#region mono
	private void Awake()
	{
		Messenger.AddListener<string, GameObject>("mg_iapUnlockProductComplete", DoUnlockProductComplete);
		DoCheckUnlockProduct();
	}
	
	private void OnEnable()
	{
		DoCheckUnlockProduct();
	}

	private void OnDestroy()
	{
		// The ContainsKey guard skips removal when the event table no longer holds this entry.
		if (Messenger.eventTable.ContainsKey("mg_iapUnlockProductComplete")) {
			Messenger.RemoveListener<string, GameObject>("mg_iapUnlockProductComplete", DoUnlockProductComplete);
		}
	}
	#endregion

}
