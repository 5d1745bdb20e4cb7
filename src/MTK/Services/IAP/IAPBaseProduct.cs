/*
 * One store tier of a product: its bundle id, the countries it is sold in, its price and whether it is owned.
 * Data lives in fields only: JsonUtility writes it to (and reads it back from) the local prefs cache.
 */
using System;
using System.Collections.Generic;

namespace MTK.Services.IAP {
	[Serializable]
	public class IAPBaseProduct {
		public string bundle;
		public IAPProductType type;
		public List<MageAppCountryCode> countries = new List<MageAppCountryCode>();
		public string price = string.Empty;
		public bool bought;

		public bool isBoughtOrActive {
			get { return bought; }
		}

		public IAPBaseProduct(string bundle) {
			this.bundle = bundle;
		}

		public IAPBaseProduct(IAPBaseProduct other) {
			other.CopyTo(this, true, true, true);
		}

		public void CopyTo(IAPBaseProduct target, bool purchaseState, bool storeInfo, bool settings) {
			if (purchaseState) {
				target.bought = bought;
			}
			if (storeInfo && !string.IsNullOrEmpty(price)) {
				target.price = price;
			}
			if (settings) {
				target.bundle = bundle;
				target.type = type;
				target.countries = new List<MageAppCountryCode>(countries);
			}
		}

		public override string ToString() {
			return string.Format("{0} ({1}) price: {2} bought: {3}", bundle, type, price, bought);
		}
	}
}
