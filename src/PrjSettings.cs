/*
 * Project-wide settings asset, loaded lazily from Resources, holding the brand and
 * platform-specific option blocks. Each block pairs a serialized private field with an
 * inspector-visible property and groups package-usage and debug switches. activePlatformSettings
 * returns the block for the running platform, or the default block when none is registered.
 * GetAssetNameToActivePlatform uses the active block's store to build asset names per platform and
 * store.
 */
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

public class PrjSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {

	private const string assetName = @"PrjSettings";

	private const string subPath = @"Settings/";

	private static PrjSettings _instance;

	/// <summary>
	/// Loads Settings/PrjSettings.asset on first access. If loading throws, an in-memory instance
	/// with the field defaults is used instead.
	/// </summary>
	public static PrjSettings instance {
		get {
			try {
				// The null check uses Unity's overloaded comparison, so a destroyed asset also
				// triggers a reload.
				if (_instance == null) {
					_instance = MgUnityHelper.CreateFromResources<PrjSettings> (subPath, assetName, ".asset");
				}
			} catch {
				// The catch is bare, so any exception from the loader leads to the fallback
				// instance, which is then kept because _instance is no longer null.
				_instance = ScriptableObject.CreateInstance<PrjSettings>();
			}
			return _instance;
		}
	}

	public static string GetAssetNameToActivePlatform(string assetName)
	{
		var appStore = instance.activePlatformSettings.appStore;
		// For an asset name Icons the result is Icons_, then the platform string, an underscore
		// and the store string.
		return assetName + "_" + MgUnityHelper.platform.ConvertToString () + "_" + appStore.ConvertToString ();
	}

	///
	///
	/// Serialized settings
	///
	///
	[System.Serializable]
	public class PrjPlatformSettings
	{
		[InspectorOrder(1.1)]
		[ShowInInspector]
		public ApplicationStore appStore {
			get{ return _appStore; }
			set { _appStore = value; }
		}
		[SerializeField, InspectorHidePrimary, InspectorOrder(1)]
		ApplicationStore _appStore;

		/// <summary>
		/// MemberwiseClone makes a field-by-field copy, so changing a flag on the copy leaves this
		/// block unchanged.
		/// </summary>
		public PrjPlatformSettings ShallowCopy() {
			return (PrjPlatformSettings)this.MemberwiseClone();
		}

		/// <summary>
		/// Flags like this one have private setters, so code outside the block can only read them;
		/// appStore and usingOBB are the only properties here with public setters.
		/// </summary>
		[InspectorOrder(3.01)]
		[InspectorTooltip("MAGE_MT - InputMT для поддержки мультитач в проектах без мультитач")]
		[ShowInInspector, InspectorHeader("Mage packages"), InspectorMargin(8)]
		public bool usingInputMT
		{
			get{ return _usingInputMT; }
			private set { _usingInputMT = value; }
		}
		/// <summary>
		/// Package flags default to true except gallery screenshot and OBB, and every debug flag
		/// defaults to false.
		/// </summary>
		[SerializeField, InspectorHidePrimary, InspectorOrder(3)]
		bool _usingInputMT = true;

		[InspectorOrder(6.21)]
		[ShowInInspector, InspectorName("using Play Maker")]
		public bool usingPlayMaker
		{
			get{ return _usingPlayMaker; }
			private set { _usingPlayMaker = value; }
		}
		[SerializeField, InspectorHidePrimary, InspectorOrder(6.2)]
		bool _usingPlayMaker = true;

		[InspectorOrder(6.31), InspectorName("using Anima 2d")]
		[ShowInInspector]
		public bool usingAnima2d
		{
			get{ return _usingAnima2d; }
			private set { _usingAnima2d = value; }
		}
		[SerializeField, InspectorHidePrimary, InspectorOrder(6.3)]
		bool _usingAnima2d = true;

		[InspectorOrder(6.41)]
		[ShowInInspector, InspectorName("using Uni 2d")]
		public bool usingUni2d
		{
			get{ return _usingUni2d; }
			private set { _usingUni2d = value; }
		}
		[SerializeField, InspectorHidePrimary, InspectorOrder(6.4)]
		bool _usingUni2d = true;

		[InspectorOrder(6.51)]
		[ShowInInspector]
		public bool usingGalleryScreenshot
		{
			get{ return _usingGalleryScreenshot; }
			private set { _usingGalleryScreenshot = value; }
		}
		[SerializeField, InspectorHidePrimary, InspectorOrder(6.5)]
		bool _usingGalleryScreenshot = false;

		[InspectorOrder(6.61), InspectorName("using Audio Loader")]
		[ShowInInspector]
		public bool usingAudioLoader
		{
			get{ return _usingAudioLoader; }
			private set { _usingAudioLoader = value; }
		}
		[SerializeField, InspectorHidePrimary, InspectorOrder(6.6)]
		bool _usingAudioLoader = true;

		[InspectorOrder(6.71), InspectorName("using OBB")]
		[ShowInInspector]
		public bool usingOBB
		{
			get{ return _usingOBB; }
			set { _usingOBB = value;}
		}
		[SerializeField, InspectorHidePrimary, InspectorOrder(6.7)]
		bool _usingOBB = false;

		[InspectorOrder(20.01)]
		[InspectorTooltip("MAGE_FILE_LOG - запись сообщений unity console в файл Application.persistentDataPath/AppLogs.txt")]
		[ShowInInspector, InspectorHeader("Debug settings")]
		[InspectorMargin(8)]
		public bool fileLog
		{
			get{ return _fileLog; }
			private set { _fileLog = value; }
		}
		[SerializeField, InspectorHidePrimary, InspectorOrder(20)]
		bool _fileLog = false;

		[InspectorOrder(20.11)]
		[InspectorTooltip("MAGE_DEBUG - расширенный вывод сообщений в консоль")]
		[ShowInInspector]
		public bool mageDebug
		{
			get{ return _mageDebug; }
			private set { _mageDebug = value; }
		}
		[SerializeField, InspectorHidePrimary, InspectorOrder(20.1)]
		bool _mageDebug = false;

		[InspectorOrder(20.21)]
		[InspectorTooltip("MAGE_IAP_DEBUG - тестовый режим для проверки IAP")]
		[InspectorName("IAP Debug")]
		[ShowInInspector]
		public bool iapDebug
		{
			get{ return _iapDebug; }
			private set { _iapDebug = value; }
		}
		[SerializeField, InspectorHidePrimary, InspectorOrder(20.2)]
		bool _iapDebug = false;

		[InspectorOrder(20.31)]
		[InspectorTooltip("MAGE_DLC_DEBUG - тестовый режим для проверки DLC")]
		[InspectorName("DLC Debug")]
		[ShowInInspector]
		public bool dlcDebug
		{
			get{ return _dlcDebug; }
			private set { _dlcDebug = value; }
		}
		[SerializeField, InspectorHidePrimary, InspectorOrder(20.3)]
		bool _dlcDebug = false;

		[InspectorOrder(20.73)]
		[InspectorTooltip("MAGE_PREFS_DEBUG - test mode for local prefs")]
		[InspectorName("Prefs Debug")]
		[ShowInInspector, InspectorMargin(4)]
		public bool prefsDebug
		{
			get{ return _prefsDebug; }
			private set { _prefsDebug = value; }
		}
		[SerializeField, InspectorHidePrimary, InspectorOrder(20.72)]
		bool _prefsDebug = false;
	}

	[InspectorOrder(1.1)]
	[ShowInInspector]
	public ApplicationBrand brand
	{
		get{ return _brand; }
		private set { _brand = value; }
	}
	[SerializeField, InspectorHidePrimary, InspectorOrder(1)]
	ApplicationBrand _brand;

	/// <summary>
	/// Not serialized; it mirrors the platform detected at runtime so the inspector shows which
	/// settings block is active.
	/// </summary>
	[InspectorOrder(1.2)]
	[ShowInInspector, NotSerialized]
	public MageAppPlatform activeRuntimePlatform
	{
		get{ return MgUnityHelper.platform; }
	}

	/// <summary>
	/// Used whenever the current platform has no entry in _platformSettings.
	/// </summary>
	[InspectorOrder(0.05)]
	[SerializeField, InspectorHidePrimary, InspectorMargin(16)]
	PrjPlatformSettings _defaultSettings = new PrjPlatformSettings();

	[SerializeField, InspectorHidePrimary, InspectorOrder(2)]
	Dictionary<MageAppPlatform, PrjPlatformSettings> _platformSettings;

	[InspectorOrder(2.1)]
	[ShowInInspector, InspectorHeader("Platform dependency settings"), InspectorMargin(16), InspectorDivider]
	public PrjPlatformSettings activePlatformSettings
	{
		// Looks up the block for MgUnityHelper.platform and falls back to _defaultSettings. For
		// example, if only one platform is registered, every other platform gets the default
		// block.
		get{
			var platform = MgUnityHelper.platform;
			return _platformSettings.SafeGet (platform, _defaultSettings);
		}
		// Writes go only to the running platform's key, never to _defaultSettings.
		private set
		{
			var platform = MgUnityHelper.platform;
			_platformSettings.SafeSet (platform, value);
		}
	}
}
