/*
 * Holds the platform's product list as a resource-loaded singleton and tracks each product's
 * bought state, the country code and an unlock-all flag. On first access it clears each product's
 * serialized data, then applies bought or active tiers from JSON records stored in local prefs
 * under the bundle name plus "_IAPBaseProduct". It also migrates older integer purchase flags into
 * those records. Purchases and product updates write the same records back. Name lookups use
 * case-sensitive ordinal matching, and the unlock-all flag short-circuits the by-ID unlock query.
 */
using System;
using System.Collections.Generic;
using FullInspector;
using MTK.Services.IAP;
using UnityEngine;

public class InAppProducts : BaseScriptableObject<FullSerializerSerializer>
{
	private const string assetName = "InAppProducts";
	private const string subPath = "Settings/";
	public const string purchaseAllRemoteKey = "android_mtk_iap_purchaseAll";

	private static InAppProducts _instance;

	/// <summary>
	/// Not serialized, so on each load it is rebuilt from the product states by CheckUnlockAll.
	/// </summary>
	[NonSerialized]
	private bool isAllUnlocked;

	private static MgLocalPrefs _localPrefs;

	private MageAppCountryCode _countryCode;

	public static InAppProducts instance
	{
		get
		{
			if (_instance == null)
			{
				// Data is cleaned before the cache is read, so cached bought state is applied on
				// top of a cleared list.
				_instance = MgUnityHelper.CreateFromResources<InAppProducts>(subPath, PrjSettings.GetAssetNameToActivePlatform(assetName), ".asset");
				_instance.CleanSerializedData();
				_instance._InitCache();
			}
			return _instance;
		}
	}

	[Obsolete("use InAppProducts.instance")]
	public static InAppProducts Instance
	{
		get { return instance; }
	}

	[SerializeField]
	[ShowInInspector]
	[InspectorHeader("Список продуктов")]
	[InspectorMargin(20)]
	[InspectorOrder(1)]
	private List<IAPProduct> _products = new List<IAPProduct>();

	[InspectorDivider]
	[InspectorTooltip("Мин. свободное место(Mb) на устройстве, необходимое для запуска диалога встроеных покупок!")]
	[InspectorOrder(3)]
	[InspectorMargin(12)]
	public int minFreeSpace = 15;

	private static MgLocalPrefs localPrefs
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

	[InspectorButton]
	public void CleanSerializedData()
	{
		foreach (IAPProduct product in _products)
		{
			product.CleanData();
		}
	}

	private void _InitCache()
	{
		ReadDataFromCache();
		_GetProductsFromLocalCache_OldVersion();
	}

	public void ReadDataFromCache()
	{
		foreach (IAPProduct product in _products)
		{
			if (product.isFree)
			{
				continue;
			}
			foreach (IAPBaseProduct tire in product.tires)
			{
				// A cached record is applied only if it is bought or active; otherwise the tier
				// keeps its current data.
				IAPBaseProduct cached = ReadBaseProductFromCache(tire.bundle);
				if (cached != null && cached.isBoughtOrActive)
				{
					cached.CopyTo(tire, true, false, false);
				}
			}
		}
		CheckUnlockAll();
	}

	public void WriteDataToCache()
	{
		foreach (IAPProduct product in _products)
		{
			// Only bought or active tiers of bought, non-free products are written; free products
			// are never cached.
			if (product.isFree || !product.isBought)
			{
				continue;
			}
			foreach (IAPBaseProduct tire in product.tires)
			{
				if (tire.isBoughtOrActive)
				{
					WriteBaseProductToCache(tire);
				}
			}
		}
	}

	private void WriteBaseProductToCache(IAPBaseProduct baseProduct)
	{
		if (string.IsNullOrEmpty(baseProduct.bundle) || !baseProduct.isBoughtOrActive)
		{
			return;
		}
		DebugUILog("InAppProducts: WriteBaseProductToCache() : " + baseProduct.bundle);
		string json = JsonUtility.ToJson(baseProduct);
		// Each call saves at once, so writing several tiers saves once per tier.
		localPrefs.SetValue<string>(baseProduct.bundle + "_IAPBaseProduct", json);
		DebugUILog(baseProduct.ToString());
		localPrefs.Save(true);
	}

	private IAPBaseProduct ReadBaseProductFromCache(string bundle)
	{
		if (string.IsNullOrEmpty(bundle) || !localPrefs.HasKey(bundle + "_IAPBaseProduct"))
		{
			return null;
		}
		string json = string.Empty;
		if (!localPrefs.GetValue<string>(bundle + "_IAPBaseProduct", ref json))
		{
			return null;
		}
		// The JSON fields overwrite a fresh object. A record with no bundle, or one neither bought
		// nor active, counts as absent and yields null.
		IAPBaseProduct product = new IAPBaseProduct("dummy");
		JsonUtility.FromJsonOverwrite(json, product);
		if (string.IsNullOrEmpty(product.bundle) || !product.isBoughtOrActive)
		{
			return null;
		}
		DebugUILog("InAppProducts: ReadBaseProductFromCache: \n" + product);
		return product;
	}

	private void _GetProductsFromLocalCache_OldVersion()
	{
		foreach (IAPProduct product in _products)
		{
			if (product.isFree)
			{
				continue;
			}
			foreach (string bundle in product.GetAllBundles())
			{
				int value = 0;
				// A bundle counts as bought if either the local-prefs integer or the PlayerPrefs
				// integer is above zero. For example, 1 in PlayerPrefs with nothing in local prefs
				// still migrates the bundle into a JSON record.
				if ((localPrefs.GetInt(bundle, ref value) && value > 0) || PlayerPrefs.GetInt(bundle, 0) > 0)
				{
					product.SetBundleAsBought(bundle);
					WriteBaseProductToCache(product.GetBaseProduct(bundle));
					DebugUILog("InAppProducts: _GetProductsFromLocalCache_OldVersion: " + bundle + " is bought");
				}
			}
		}
		CheckUnlockAll();
	}

	public bool SetBundleAsBought(string bundle)
	{
		foreach (IAPProduct product in _products)
		{
			// The first product that owns the bundle takes it. If none does, nothing is cached and
			// false is returned.
			if (product.SetBundleAsBought(bundle))
			{
				// ORs in CanUnlockAll, so buying one unlock-all product unlocks everything from
				// then on.
				isAllUnlocked |= product.CanUnlockAll;
				WriteBaseProductToCache(product.GetBaseProduct(bundle));
				return true;
			}
		}
		return false;
	}

	public string GetLocalizedPrice(string productName)
	{
		if (!string.IsNullOrEmpty(productName))
		{
			IAPProduct product = _products.Find(obj => string.CompareOrdinal(obj.productName, productName) == 0);
			if (product != null && !product.isFree)
			{
				return product.priceString;
			}
		}
		return string.Empty;
	}

	public IAPBaseProduct GetProductData(string productName)
	{
		if (!string.IsNullOrEmpty(productName))
		{
			IAPProduct product = _products.Find(obj => string.CompareOrdinal(obj.productName, productName) == 0);
			if (product != null)
			{
				// Builds a new IAPBaseProduct from the product's current tier; null is returned
				// when no product has that name.
				return new IAPBaseProduct(product.currentTire);
			}
		}
		return null;
	}

	public void CheckUnlockAll()
	{
		// If the flag is already true and the list is non-empty, it stays true. Otherwise it
		// becomes true only when some product can unlock all and is free or bought. An empty list
		// sets it false.
		foreach (IAPProduct product in _products)
		{
			if (isAllUnlocked)
			{
				return;
			}
			if (product.CanUnlockAll && (product.isFree || product.isBought))
			{
				isAllUnlocked = true;
				return;
			}
		}
		isAllUnlocked = false;
	}

	public bool UpdateProduct(IAPBaseProduct source)
	{
		if (source == null || string.IsNullOrEmpty(source.bundle))
		{
			return false;
		}
		foreach (IAPProduct product in _products)
		{
			// The first product whose Copy accepts the source is updated and its record cached.
			// The flag rises only if that product is bought and can unlock all.
			if (product.Copy(source))
			{
				isAllUnlocked |= product.CanUnlockAll && product.isBought;
				WriteBaseProductToCache(source);
				return true;
			}
		}
		return false;
	}

	public bool GetUnlockByID(string productID)
	{
		if (isAllUnlocked)
		{
			return true;
		}
		if (!string.IsNullOrEmpty(productID))
		{
			// The first product that knows the bundle decides. An unknown or empty ID counts as
			// locked unless everything is unlocked.
			foreach (IAPProduct product in _products)
			{
				IAPBaseProduct baseProduct = product.GetBaseProduct(productID);
				if (baseProduct != null)
				{
					return baseProduct.isBoughtOrActive;
				}
			}
		}
		return false;
	}

	public bool GetUnlock(string productName)
	{
		// The result depends only on whether the running app is the paid build; productName does
		// not affect it.
		return AppSettings.instance.appInfo.activeAppType == MageAppType.paid;
	}

	public void SendRestoreEvents()
	{
		foreach (IAPProduct product in _products)
		{
			// Sends one message per qualifying product, with checkProductId true so that each
			// listener can match its own name. Nothing is sent when no listener is registered.
			if ((isAllUnlocked || product.isBought) && Messenger.eventTable.ContainsKey("mg_iapIdleRestored"))
			{
				Messenger.Broadcast<bool, string, bool, string>("mg_iapIdleRestored", true, product.productName, true, string.Empty);
			}
		}
	}

	public List<IAPProduct> GetInAppProducts()
	{
		List<IAPProduct> result = new List<IAPProduct>(_products.Count);
		foreach (IAPProduct product in _products)
		{
			// Free products are left out; the proxy passes this list to store initialization.
			if (!product.isFree)
			{
				result.Add(product);
			}
		}
		return result;
	}

	public List<string> GetAllProductNames(bool includeFree = true)
	{
		// Returns null rather than an empty list when the product list is missing.
		if (_products == null)
		{
			return null;
		}
		List<string> result = new List<string>(_products.Count);
		foreach (IAPProduct product in _products)
		{
			if (includeFree || !product.isFree)
			{
				result.Add(product.productName);
			}
		}
		return result;
	}

	public List<string> GetAllBoughtProductNames(bool includeFree = true)
	{
		if (_products == null)
		{
			return null;
		}
		List<string> result = new List<string>(_products.Count);
		foreach (IAPProduct product in _products)
		{
			if (product.isBought && (includeFree || !product.isFree))
			{
				result.Add(product.productName);
			}
		}
		return result;
	}

	public string GetInAppProductID(string productName)
	{
		if (!string.IsNullOrEmpty(productName))
		{
			IAPProduct product = _products.Find(obj => string.CompareOrdinal(obj.productName, productName) == 0);
			if (product != null)
			{
				// Returns the product's bundle, which is the ID the store is asked to buy; an
				// unknown name gives an empty string.
				return product.bundle;
			}
		}
		return string.Empty;
	}

	public MageAppCountryCode CountryCode
	{
		get { return _countryCode; }
		set
		{
			// Products are updated only on an actual change, so setting the same code twice does
			// no work.
			if (_countryCode != value)
			{
				_countryCode = value;
				CountryCodeUpdate();
			}
		}
	}

	private bool CountryCodeUpdate()
	{
		bool updated = false;
		if (_products != null)
		{
			foreach (IAPProduct product in _products)
			{
				// Every product is updated even after one reports a change; the result tells
				// whether any of them changed.
				updated |= product.UpdateCountryCode(_countryCode);
			}
		}
		return updated;
	}

	public void DoRunInit()
	{
	}

	private static void DebugUILog(params string[] text)
	{
	}

	public static void PrintAllProducts()
	{
	}
}
