/*
 * Distinguishes non-consumable purchases from subscriptions.
 */
namespace MTK.Services.IAP {
	public enum IAPProductType {
		NonConsumable = 0,
		Subscription = 1,
	}
}
