/*
 * Holds app-wide state on one singleton object. On wake it records the first installed version,
 * the first app run and the first run of the current version in the local prefs store, decides
 * whether the fuzzy-run services stay disabled, and sends a device report once per install. Start
 * then registers the parental gate service and starts the analytics singleton and, for non-paid
 * builds, the purchase controllers, spreading them over successive frames. The rest is read on
 * demand: scene loads can be diverted to a banner scene, aspect values and the UI container are
 * cached lazily and cleared by ResetState, view-mode flags are combined bitwise, and the language
 * and patch flags are cached from PlayerPrefs and written back to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Beldero.Utils;

using I2.Loc;

/// <summary>
/// Event handler delegate for the <see cref="AppState.AppLanguageChanged"/> event.
/// </summary>
/// <param name="e">The event data.</param>
public delegate void LanguageChangedEventHandler(LanguageChangedEventArgs e);

/// <summary>
/// Contains state information and event data associated with an language changed event.
/// </summary>
public class LanguageChangedEventArgs : EventArgs
{
	/// <summary>
	/// The old language value of the event.
	/// </summary>
	public MageAppUILang OldLanguage { get; private set; }

	/// <summary>
	/// The new language value of the event.
	/// </summary>
	public MageAppUILang NewLanguage { get; private set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="LanguageChangedEventArgs"/> class.
	/// </summary>
	public LanguageChangedEventArgs() { }

	/// <summary>
	/// Initializes a new instance of the <see cref="LanguageChangedEventArgs"/> class with explicit old &amp; new language values.
	/// </summary>
	/// <param name="oldLanguage">The old language value.</param>
	/// <param name="newLanguage">The new language value.</param>
	public LanguageChangedEventArgs(MageAppUILang oldLanguage, MageAppUILang newLanguage)
	{
		OldLanguage = oldLanguage;
		NewLanguage = newLanguage;
	}
}

public class AppState : GlobalSingletonBehaviour<AppState>
{
	private AppSettings _appSettings;
	/// <summary>
	/// -1 means no scene has been chosen yet; DoAwake replaces it with the main scene index.
	/// </summary>
	[NonSerialized]
	private int _loadingSceneIndex = -1;
	/// <summary>
	/// AspectOthers also serves as the not-yet-computed marker, so the aspect getter recomputes on
	/// every read while the real ratio is AspectOthers.
	/// </summary>
	[NonSerialized]
	private MageAppAspectRatio _aspect = MageAppAspectRatio.AspectOthers;
	/// <summary>
	/// -1 marks the index as not yet computed; aspectIndex fills it on first read and ResetAspect
	/// clears it.
	/// </summary>
	[NonSerialized]
	private int _aspectIndex = -1;
	private MgLocalPrefs _localPrefs;
	/// <summary>
	/// When set, the next LoadScene(int) goes to the banner scene instead of the requested one and
	/// clears the flag.
	/// </summary>
	public bool forceLoadBanner = false;

	public MageAppPlatform platform { get { return MgUnityHelper.platform; } }

	public IParentalGateService parentalGateSvc {get; private set;}

	private GameObject _uiContainer;
	/// <summary>
	/// When false, uiContainer returns null if the main camera has no child named UIContainer,
	/// instead of creating one.
	/// </summary>
	[NonSerialized]
	public bool forceCreateUIContainer = true;
	[NonSerialized]
	public Vector3 uiContainerLocalPos = new Vector3(0f, 0f, 10f);

	[NonSerialized]
	public bool lockWidgets = false;
	[NonSerialized]
	public bool breakScroll = false;
	private MageAppUIViewMode _uiViewMode;
	/// <summary>
	/// none marks the language as not yet resolved; the currentLang getter resolves it on first
	/// read.
	/// </summary>
	[NonSerialized]
	private MageAppUILang _currentLang;

	public event LanguageChangedEventHandler AppLanguageChanged;

	protected override void DoAwake()
	{
		base.DoAwake();

		_appSettings = AppSettings.instance;

		_localPrefs = MgLocalPrefs.instance;

		// One timestamp is shared by the run records and the sleep check below, so they agree
		// exactly.
		DateTimeOffset now = DateTimeOffset.UtcNow;
		string new_ver = _appSettings.appInfo.bundleVersion;
		string stored = _localPrefs["firstVer"];
		// firstVer is written only on the first run that finds it empty, so it keeps the version
		// the app was first installed with.
		if (string.IsNullOrEmpty(stored)) {
			_localPrefs["firstVer"] = new_ver;
		}

		stored = _localPrefs["firstRunApp"];
		if (string.IsNullOrEmpty(stored)) {
			_localPrefs["firstRunApp"] = now.ToString(MgFormatHelper.utcDateTimeFormat);
		}

		stored = _localPrefs["curVer"];
		// A bundle version that differs from the stored one rewrites both records: an update from
		// 1.2 to 1.3 stamps firstRunCurVer with now, while firstRunApp keeps its first value.
		if (string.IsNullOrEmpty(stored) || stored != new_ver) {
			_localPrefs["curVer"] = new_ver;
			_localPrefs["firstRunCurVer"] = now.ToString(MgFormatHelper.utcDateTimeFormat);
		}

		DateTimeOffset firstRunApp = MgUnityExtension.ToUtcDateTime(_localPrefs["firstRunApp"]);
		// Fuzzy-run services stay disabled until sleepTimeOut hours have passed since the first
		// app run: with sleepTimeOut 24 and a first run 5 hours ago, 5 < 24 gives true, and from
		// hour 24 on it gives false.
		_appSettings.fuzzyRunServices.disableRun = (((now - firstRunApp).TotalHours < _appSettings.fuzzyRunServices.sleepTimeOut));

		Application.targetFrameRate = 60;
		Input.multiTouchEnabled = false;
		Screen.sleepTimeout = _appSettings.ui.sleepTimeout;
		loadingSceneIndex = _appSettings.scene.mainIndex;

		int dev_info_once = 0;
		// dev_info_once starts at 0, so a missing flag counts as not yet reported.
		_localPrefs.GetInt("ua_DeviceInfo", ref dev_info_once);
		if (dev_info_once == 0) {
			// The flag is set before the event is built and sent, so the report is not retried on
			// later runs.
			_localPrefs.SetInt("ua_DeviceInfo", 1);

			var size = SysUtilsProxy.screenSize;
			var ratio = (float) Screen.width / (float) Screen.height;
			// The ratio is folded to at least 1 so portrait and landscape agree: 1080x1920 gives
			// 0.5625, inverted to about 1.78 and sent as "1.78".
			if (ratio < 1f) ratio = 1f/ratio;
			string eventName = "DeviceInfo";
			Dictionary<string, object> eParams = new Dictionary<string, object>();
			eParams.Add("Platform", MgUnityExtension.ConvertToString(MgUnityHelper.platform));
			eParams.Add("ApiLevel", SysUtilsProxy.apiLevel);
			eParams.Add("Aspect", ratio.ToString("0.00"));
			eParams.Add("ScreenSize", size.ToString("0.0"));
			Analytics.CustomEvent(eventName, eParams);
		}

		// One save persists every prefs value written above.
		_localPrefs.Save();
	}

	IEnumerator Start()
	{
		// parentalGateSvc stays null until Start has reached this point.
		MgSvcFactory<IParentalGateService>.RegisterClass<ParentalGateService>();
		parentalGateSvc = MgSvcFactory<IParentalGateService>.instance;

		GlobalSingletonBehaviour<AnalyticsService>.instance.Run();

		// Each yield of null defers the next step by one frame.
		yield return null;
		// Paid builds skip all purchase and full-version controllers; other builds start either
		// the IAP controller or GFVController, depending on whether IAP is enabled.
		if (_appSettings.appInfo.activeAppType != MageAppType.paid)
		{
			if (_appSettings.iap.enabled)
				GlobalSingletonBehaviour<IAPProxyController>.Run();
			else
				GlobalSingletonBehaviour<GFVController>.Run();

			yield return null;
			if (_appSettings.appInfo.trackFullVersion)
			{
				GlobalSingletonBehaviour<FVTSwitchAppController>.Run();
			}
		}

		// Multi-touch stays off here; InitInputMT turns it on later only when usingInputMT is set.
		Input.multiTouchEnabled = false;
		yield return null;
		InitInputMT();
		for (int i = 0; i < 2; i++)
		{
			yield return null;
		}
		for (int i = 0; i < 3; i++)
		{
			yield return null;
		}
	}

	protected override void DoDestroy()
	{
		// The null check covers destruction before DoAwake has assigned the prefs store.
		if (_localPrefs != null)
		{
			_localPrefs.Save();
		}
		base.DoDestroy();
	}

	public int loadingSceneIndex { get { return _loadingSceneIndex; } private set { _loadingSceneIndex = value; } }

	/// <summary>
	/// Loads the banner or the main scene directly and leaves loadingSceneIndex unchanged; loading
	/// the banner also clears forceLoadBanner.
	/// </summary>
	public void LoadScene(bool loadBanner)
	{
		if (loadBanner)
		{
			forceLoadBanner = false;
			UnityEngine.SceneManagement.SceneManager.LoadScene(_appSettings.scene.bannerIndex);
		}
		else
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(_appSettings.scene.mainIndex);
		}
	}

	public void LoadScene(int sceneIndex)
	{
		// The requested index is recorded even when the banner is shown instead, so it stays
		// readable through loadingSceneIndex; a negative index falls back to 1, e.g. LoadScene(-1)
		// stores and loads scene 1 unless the banner is forced.
		loadingSceneIndex = sceneIndex;
		if (_loadingSceneIndex < 0)
			loadingSceneIndex = 1;
		if (forceLoadBanner)
		{
			forceLoadBanner = false;
			UnityEngine.SceneManagement.SceneManager.LoadScene(_appSettings.scene.bannerIndex);
		}
		else
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(_loadingSceneIndex);
		}
	}

	void InitInputMT()
	{
		if (AppSettings.instance.usingInputMT)
			{
				var temp = InputMT.Instance;
				// Multi-touch is switched on only when the delayed callback fires, not at once.
				StartCoroutine(MgCoroutineHelper.WaitThenCallback(1, () => {
					Input.multiTouchEnabled = true;
				}));
			}	
	}

	/// <summary>
	/// Returns per-scene state to its start values and reruns the multi-touch setup; writing
	/// _uiViewMode directly skips the broadcast that the uiViewMode setter would send.
	/// </summary>
	public void ResetState()
	{
		_loadingSceneIndex = _appSettings.scene.mainIndex;
		lockWidgets = false;
		breakScroll = false;
		_uiViewMode = MageAppUIViewMode.NormalView;
		ButtonWidget.ResetTouchInProcess();
		ResetAspect();

		InitInputMT();
	}

	public void ResetAspect()
	{
		_aspect = MageAppAspectRatio.AspectOthers; 
		_aspectIndex = -1;
		// Clears the helper's own cache as well, so the next reads of aspect and aspectIndex
		// recompute.
		MgCommonUtils.ResetAspect();
	}

	public MageAppAspectRatio aspect
	{
		get
		{
			if (_aspect == MageAppAspectRatio.AspectOthers)
			{
				_aspect = MgCommonUtils.GetAspectRatio();
			}
			return _aspect;
		}
	}

	public int aspectIndex
	{
		get
		{
			if (_aspectIndex < 0)
			{
				_aspectIndex = MgCommonUtils.GetAspectRatioToIndex();
			}
			return _aspectIndex;
		}
	}

	public GameObject uiContainer
	{
		get 
		{
			// Unity's overloaded null check also treats a destroyed container as null, so after a
			// scene change the container is looked up again under the current main camera.
			if (_uiContainer == null)
			{
				_uiContainer = Camera.main.gameObject.FindChild(AppConfig.nameUIContainer);
				if (_uiContainer == null && forceCreateUIContainer)
				{
					// A created container sits at uiContainerLocalPos under the main camera, 10
					// units along its forward axis by default, with unit scale and an
					// AdaptUIContainer component.
					_uiContainer = new GameObject(AppConfig.nameUIContainer);
					_uiContainer.transform.parent = Camera.main.transform;
					_uiContainer.transform.localPosition = uiContainerLocalPos;
					_uiContainer.transform.localScale = Vector3.one;
					_uiContainer.AddComponent<AdaptUIContainer>();
				}
			}
			return _uiContainer;
		}
	}

	[Obsolete("use property uiContainer")]
	public GameObject UIContainer
	{
		get 
		{
			return uiContainer;
		}
	}

	public MageAppUIViewMode uiViewMode
	{
		get
		{
			return _uiViewMode;
		}
		set
		{
			// Only a real change is broadcast, and only when the event key is present in
			// Messenger's table, so setting the same mode twice sends nothing.
			if (_uiViewMode != value)
			{
				_uiViewMode = value;
				if (Messenger.eventTable.ContainsKey("MageAppUIViewMode"))
				{
					Messenger.Broadcast<MageAppUIViewMode>("MageAppUIViewMode", _uiViewMode);
				}
			}
		}
	}

	[Obsolete("use property uiViewMode")]
	public MageAppUIViewMode UIViewMode
	{
		get
		{
			return _uiViewMode;
		}
		set
		{
			uiViewMode = value;
		}
	}
	
	public bool isShowUIView
	{
		get 
		{ 
			// With the DummyView bit set, the view counts as shown only if another bit is set too:
			// DummyView alone gives false, DummyView|FadingView gives true. Otherwise any mode
			// other than NormalView counts as shown.
			if ((_uiViewMode & MageAppUIViewMode.DummyView) == MageAppUIViewMode.DummyView)
			{
				return !(_uiViewMode ==  MageAppUIViewMode.DummyView);
			}
			return _uiViewMode != MageAppUIViewMode.NormalView;
		}
	}

	[Obsolete("use property isShowUIView")]
	public bool IsShowUIView
	{
		get 
		{ 
			return isShowUIView;
		}
	}

	public bool isShowParentalGate
	{
		get 
		{ 
			return (_uiViewMode & MageAppUIViewMode.ParentalGateView) == MageAppUIViewMode.ParentalGateView;
		}
	}

	[Obsolete("use property isShowParentalGate")]
	public bool IsShowParentalGate
	{
		get 
		{ 
			return isShowParentalGate;
		}
	}
	
	public bool isShowCrossPromotion
	{
		get 
		{ 
			return (_uiViewMode & MageAppUIViewMode.CrossPromotionView) == MageAppUIViewMode.CrossPromotionView;
		}
	}

	[Obsolete("use property isShowCrossPromotion")]
	public bool IsShowCrossPromotion
	{
		get 
		{ 
			return isShowCrossPromotion;
		}
	}

	public bool isShowBuyFullVersion 
	{
		get 
		{ 
			// Every bit of the configured full-version mask must be set, so which bits mean this
			// view comes from the settings.
			return (_uiViewMode & AppSettings.instance.iap.getFullVersionViewMode) == AppSettings.instance.iap.getFullVersionViewMode;
		}
	}

	[Obsolete("use property isShowBuyFullVersion")]
	public bool IsShowBuyFullVersion 
	{
		get 
		{ 
			return isShowBuyFullVersion;
		}
	}

	public bool isShowInAppUIView 
	{
		get 
		{ 
			// True when any one of the three in-app bits is set.
			return (_uiViewMode & MageAppUIViewMode.InAppView) == MageAppUIViewMode.InAppView 
				|| (_uiViewMode & MageAppUIViewMode.InAppActionView) == MageAppUIViewMode.InAppActionView
				|| (_uiViewMode & MageAppUIViewMode.InfoWithInAppView) == MageAppUIViewMode.InfoWithInAppView;
		}
	}

	[Obsolete("use property isShowInAppUIView")]
	public bool IsShowInAppUIView 
	{
		get 
		{ 
			return isShowInAppUIView;
		}
	}

	public bool isShowDummyView
	{
		get 
		{ 
			return (_uiViewMode & MageAppUIViewMode.DummyView) == MageAppUIViewMode.DummyView;
		}
	}

	[Obsolete("use property isShowDummyView")]
	public bool IsShowDummyView
	{
		get 
		{ 
			return isShowDummyView;
		}
	}

	public bool isShowFadingView 
	{
		get 
		{ 
			return (_uiViewMode & MageAppUIViewMode.FadingView) == MageAppUIViewMode.FadingView;
		}
	}

	[Obsolete("use property isShowFadingView")]
	public bool IsShowFadingView 
	{
		get 
		{ 
			return (_uiViewMode & MageAppUIViewMode.FadingView) == MageAppUIViewMode.FadingView;
		}
	}

	public bool ApplyPlayMakerUIView()
	{
		// Adds the PlayMaker bit only when no UI view is showing and reports whether it did; once
		// the bit is set isShowUIView turns true, so a second call returns false until
		// ResetPlayMakerUIView clears the bit. No view-mode broadcast is sent.
		if (isShowUIView)
		{
			return false;
		}
		_uiViewMode |= MageAppUIViewMode.PlayMakerView;
		return true;
	}

	public void ResetPlayMakerUIView()
	{
		_uiViewMode &= ~MageAppUIViewMode.PlayMakerView;
	}

	public MageAppUILang defaultLang
	{
		get
		{
			// Multi-language builds use the system language when it is marked supported, else the
			// configured default or English; single-language builds use the configured default or
			// Russian. For example, a German system where only en and ru are supported gets the
			// configured default.
			if (_appSettings.ui.isMultiLang)
			{
				var sysLang = Application.systemLanguage.ToMageAppUILang();
				if (sysLang == MageAppUILang.none)
				{
					sysLang = _appSettings.ui.defaultLang != MageAppUILang.none ? _appSettings.ui.defaultLang : MageAppUILang.en;
				}
				var supportedLang = _appSettings.ui.supportedLang;
				if (supportedLang.ContainsKey(sysLang) && supportedLang[sysLang])
				{
					return sysLang;
				}
				else
				{
					return _appSettings.ui.defaultLang != MageAppUILang.none ? _appSettings.ui.defaultLang : MageAppUILang.en;
				}
			}
			return _appSettings.ui.defaultLang != MageAppUILang.none ? _appSettings.ui.defaultLang : MageAppUILang.ru;
		}
	}

	[Obsolete("use property DefaultLang")]
	public MageAppUILang DefaultLang
	{
		get
		{
			return defaultLang;
		}
	}

	public MageAppUILang currentLang
	{
		get
		{
			// Resolved once, on first read: multi-language builds read the saved choice and fall
			// back to defaultLang, and the result is also applied to I2 Localization when it has a
			// matching language.
			if (_currentLang == MageAppUILang.none)
			{
				MageAppUILang def = defaultLang;
				if (_appSettings.ui.isMultiLang)
				{
					string str = PlayerPrefs.GetString("MageAppUIViewEvent.LangUI", MgUnityExtension.ConvertToString(def));
					// A saved string that is not a name of the enum falls back to the default
					// instead of reaching ConvertToEnum.
					_currentLang = Enum.IsDefined(typeof(MageAppUILang), str) ? MgUnityExtension.ConvertToEnum<MageAppUILang>(str) : def;
				}
				else
				{
					_currentLang = def;
				}
				string tryLang = MgUnityExtension.ConvertToString(MgUnityExtension.ToSystemLanguage(_currentLang));
				if (LocalizationManager.HasLanguage(tryLang))
				{
					LocalizationManager.CurrentLanguage = tryLang;
				}
			}
			return _currentLang;
		}
		set
		{
			// none is refused with an error log, because it is the getter's not-yet-resolved
			// marker.
			if(value == MageAppUILang.none)
			{
				Debug.LogError(MgUnityExtension.AddTime("CurrentLang: attempt set ") + value); 
				return;
			}
			MageAppUILang oldLang = _currentLang;
			_currentLang = value;
			string tryLang = MgUnityExtension.ConvertToString(MgUnityExtension.ToSystemLanguage(_currentLang));
			if (LocalizationManager.HasLanguage(tryLang))
			{
				LocalizationManager.CurrentLanguage = tryLang;
			}
			// The broadcast goes out on every set, even with the same language; the change event
			// and the saved preference follow only a real change.
			if (Messenger.eventTable.ContainsKey("MageAppUIViewEvent.LangUI"))
			{
				Messenger.Broadcast<MageAppUILang>("MageAppUIViewEvent.LangUI", _currentLang);
			}
			if (_currentLang != oldLang)
			{
				if (AppLanguageChanged != null) AppLanguageChanged(new LanguageChangedEventArgs(oldLang, _currentLang));
				PlayerPrefs.SetString("MageAppUIViewEvent.LangUI", MgUnityExtension.ConvertToString(_currentLang));
				PlayerPrefs.Save();
			}
		}
	}
	
    public string currentLangStr
    {
        get
        {
            return MgUnityExtension.ConvertToString(currentLang);
        }
        set
        {
            // Enum.Parse is case-sensitive here and throws for a name that is not in the enum.
            currentLang = (MageAppUILang)Enum.Parse(typeof(MageAppUILang), value);
        }
    }
    [NonSerialized]
	private int _checkDUID = -1;
	public int checkDUID
	{
		get
		{
			// -1 marks the value as not yet read; a missing key reads as 1. The setter writes
			// through to PlayerPrefs and saves at once.
			if (_checkDUID < 0)
			{
				_checkDUID = PlayerPrefs.GetInt("mg_CheckDUID", 1);
			}
			return _checkDUID;
		}
		set
		{
			_checkDUID = value;
			PlayerPrefs.SetInt("mg_CheckDUID", _checkDUID);
			PlayerPrefs.Save();
		}
	}

	[NonSerialized]
	private int _inAppPatch = -1;
	public int inAppPatch
	{
		get
		{
			// Read lazily from PlayerPrefs, where a missing key reads as 0.
			if (_inAppPatch < 0)
			{
				ReadInAppPatch();
			}
			return _inAppPatch;
		}
	}

	public void ApplyInAppPatch(int patch = 1)
	{
		// The cache and the saved value change together, so inAppPatch reports the new value
		// without a reread.
		_inAppPatch = patch;
		PlayerPrefs.SetInt("mg_InAppPatch", _inAppPatch);
		PlayerPrefs.Save();
	}

	public void ReadInAppPatch()
	{
		_inAppPatch = PlayerPrefs.GetInt("mg_InAppPatch", 0);
	}

	public void ResetInAppPatch()
	{
		// Clears the patch to 0 and restores checkDUID to its default of 1, saving each one at
		// once.
		ApplyInAppPatch(0);
		checkDUID = 1;
	}
}
