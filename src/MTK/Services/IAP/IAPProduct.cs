/*
 * A product of the shop: its name, whether it is free or unlocks everything, and its store tiers.
 * The current tier is the one sold in the player's country (the first tier by default).
 */
using System;
using System.Collections.Generic;

namespace MTK.Services.IAP {
	[Serializable]
	public class IAPProduct {
		public string productName;
		public bool isFree;
		public bool CanUnlockAll;
		public List<IAPBaseProduct> tires = new List<IAPBaseProduct>();
		[NonSerialized]
		private int _tire;

		public IAPBaseProduct currentTire {
			// Null when tires is empty.
			get { return _tire < tires.Count ? tires[_tire] : null; }
		}

		public string bundle {
			get { return currentTire != null ? currentTire.bundle : string.Empty; }
		}

		public string priceString {
			get { return currentTire != null ? currentTire.price : string.Empty; }
		}

		public bool isBought {
			// True when any tier is bought, not only the current one.
			get { return tires.Exists(t => t.isBoughtOrActive); }
		}

		public void CleanData() {
			foreach (IAPBaseProduct tire in tires) {
				tire.bought = false;
			}
		}

		public IEnumerable<string> GetAllBundles() {
			foreach (IAPBaseProduct tire in tires) {
				if (!string.IsNullOrEmpty(tire.bundle)) {
					yield return tire.bundle;
				}
			}
		}

		public IAPBaseProduct GetBaseProduct(string bundle) {
			// Null for a null or empty bundle; otherwise the first tier with that bundle, or null.
			return string.IsNullOrEmpty(bundle) ? null : tires.Find(t => t.bundle == bundle);
		}

		public bool SetBundleAsBought(string bundle) {
			IAPBaseProduct tire = GetBaseProduct(bundle);
			if (tire == null) {
				return false;
			}
			tire.bought = true;
			return true;
		}

		public bool Copy(IAPBaseProduct source) {
			// Copies the purchase state and a non-empty price into the tier with the same bundle;
			// bundle, type and countries stay as they are.
			IAPBaseProduct tire = GetBaseProduct(source.bundle);
			if (tire == null) {
				return false;
			}
			source.CopyTo(tire, true, true, false);
			return true;
		}

		public bool UpdateCountryCode(MageAppCountryCode code) {
			// The first tier whose countries contain code; FindIndex gives -1 when none does, so
			// Max falls back to 0. With tiers [US] and [RU], RU gives 1 and DE gives 0.
			int tire = Math.Max(0, tires.FindIndex(t => t.countries.Contains(code)));
			bool changed = tire != _tire;
			_tire = tire;
			return changed;
		}
	}
}
