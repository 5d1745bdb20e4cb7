using System.Collections.Generic;
using System.Reflection;
using BugoSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J1-J4 and J30: the game starting as Unity starts it, its scenes, view state and analytics.
public class StartupTests : EngineTest
{
	// The example's scenes: scene 0 with InitializeAppst and the logo, scene 1 the main scene.
	static void AddGameScenes(bool withBugo = true)
	{
		// With withBugo false the scene has no BugoGlobal object, which is the case that sends
		// startup to BugoInit.
		StandIn.Engine.AddScene("Logo", () => {
			MakeCamera();
			if (withBugo) new GameObject("Bugo").AddComponent<BugoGlobal>();
			new GameObject("InitializeAppst").AddComponent<InitializeAppst>();
			var logo = new GameObject("Logo");
			logo.AddComponent<MageLogoController>();
			logo.GetComponent<Animation>().clip = Resources.Load<AnimationClip>("Anim/Logo");
		});
		// Scenes take build indices in the order they are added: Logo 0, Main 1, Banner 2, which
		// is why a _bannerIndex of 2 later reaches Banner.
		StandIn.Engine.AddScene("Main", () => MakeCamera());
		StandIn.Engine.AddScene("Banner", () => MakeCamera());
	}

	/// <summary>
	/// Counts matching log lines rather than occurrences, so the device info check can demand
	/// exactly one line where Logged only tests for any.
	/// </summary>
	static int Count(string text)
	{
		return StandIn.Engine.Log.FindAll(l => l.Contains(text)).Count;
	}

	[Fact]
	public void FirstRunRecordsPrefsAndStartsServicesLaterRunKeepsThem()
	{
		AddGameScenes();
		SceneManager.LoadScene(0);
		StandIn.Engine.Step(10);
		var state = AppState.instance;
		var prefs = MgLocalPrefs.instance;
		// Kept to show that the later run reads this value back unchanged instead of writing a new
		// one.
		string firstRun = prefs["firstRunApp"];
		Assert.Equal("1.3.0.0", prefs["firstVer"]);
		Assert.Equal("1.3.0.0", prefs["curVer"]);
		Assert.False(string.IsNullOrEmpty(firstRun));
		Assert.Equal(firstRun, prefs["firstRunCurVer"]);
		Assert.True(AppSettings.instance.fuzzyRunServices.disableRun);
		// The device info event is expected once on the first run and not at all after the
		// restart.
		Assert.Equal(1, Count("Analytics DeviceInfo {Platform=android, ApiLevel=29, Aspect=1.33"));
		Assert.NotNull(state.parentalGateSvc);
		Assert.True(Logged("AnalyticsService is runed."));
		Assert.NotNull(Object.FindObjectOfType<IAPProxyController>());
		Assert.Null(Object.FindObjectOfType<GFVController>());
		Assert.NotNull(Object.FindObjectOfType<FVTSwitchAppController>());
		Assert.NotNull(Object.FindObjectOfType<InputMT>());
		Assert.True(Input.multiTouchEnabled);

		// The data folder survives, so the prefs saved by the first run are loaded again.
		Restart();
		AddGameScenes();
		SceneManager.LoadScene(0);
		StandIn.Engine.Step(10);
		Assert.Equal(firstRun, MgLocalPrefs.instance["firstRunApp"]);
		Assert.Equal(0, Count("Analytics DeviceInfo"));
	}

	[Fact]
	public void PaidBuildStartsNoPurchaseControllers()
	{
		var info = AppSettings.instance.appInfo;
		// _activeAppType is private; the finally puts the free type back even when an assert
		// fails, since the other tests expect a free build.
		FieldInfo type = info.GetType().GetField("_activeAppType", BindingFlags.NonPublic | BindingFlags.Instance);
		type.SetValue(info, MageAppType.paid);
		try {
			AddGameScenes();
			SceneManager.LoadScene(0);
			StandIn.Engine.Step(10);
			Assert.NotNull(AppState.instance.parentalGateSvc);
			Assert.Null(Object.FindObjectOfType<IAPProxyController>());
			Assert.Null(Object.FindObjectOfType<GFVController>());
		} finally {
			type.SetValue(info, MageAppType.free);
		}
	}

	[Fact]
	public void LogoEndsThenMainSceneLoadsOneSecondLater()
	{
		AddGameScenes();
		SceneManager.LoadScene(0);
		// After 121 frames the logo animation has stopped but scene 0 is still active; it stays so
		// through 176 frames and is Main by 186.
		StandIn.Engine.Step(121);
		var logo = GameObject.Find("Logo");
		Assert.False(logo.GetComponent<Animation>().isPlaying);
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		StandIn.Engine.Step(55);
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		StandIn.Engine.Step(10);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(1, AppState.instance.loadingSceneIndex);
	}

	[Fact]
	public void StartSceneRedirectsToBugoInitUnlessBugoIsSet()
	{
		AddGameScenes(false);
		// Without BugoGlobal, scene 0 gives way to BugoInit within 2 frames, and BugoInit reaches
		// Main within 190 more; with BugoGlobal present the Logo scene stays.
		StandIn.Engine.AddScene(BugoInitScene.Name, BugoInitScene.Build);
		SceneManager.LoadScene(0);
		StandIn.Engine.Step(2);
		Assert.Equal("BugoInit", SceneManager.GetActiveScene().name);
		Assert.True(BugoGlobal._bugoGlobal != null);
		StandIn.Engine.Step(190);
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		Assert.True(BugoGlobal._bugoGlobal != null);

		Restart();
		AddGameScenes(true);
		StandIn.Engine.AddScene(BugoInitScene.Name, BugoInitScene.Build);
		SceneManager.LoadScene(0);
		StandIn.Engine.Step(2);
		Assert.Equal("Logo", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ViewModeFlagsResetContainerAndBanner()
	{
		AddGameScenes();
		SceneManager.LoadScene(0);
		StandIn.Engine.Step(10);
		var state = AppState.instance;
		var seen = new List<MageAppUIViewMode>();
		Messenger.AddListener<MageAppUIViewMode>("MageAppUIViewMode", m => seen.Add(m));
		// uiViewMode is a flag set; DummyView alone does not count as a shown view.
		state.uiViewMode |= MageAppUIViewMode.DummyView;
		Assert.False(state.isShowUIView);
		state.uiViewMode |= MageAppUIViewMode.InAppView;
		state.uiViewMode |= MageAppUIViewMode.InAppView;
		Assert.True(state.isShowUIView && state.isShowInAppUIView && !state.isShowParentalGate);
		// Three assignments give two messages, because setting InAppView a second time changes
		// nothing and sends nothing.
		Assert.Equal(new[] { MageAppUIViewMode.DummyView, MageAppUIViewMode.DummyView | MageAppUIViewMode.InAppView }, seen);
		Assert.False(state.ApplyPlayMakerUIView());

		state.lockWidgets = true;
		// ResetState returns the mode to NormalView and unlocks widgets; ApplyPlayMakerUIView
		// answers false while a view is shown and true after the reset.
		state.ResetState();
		Assert.Equal(MageAppUIViewMode.NormalView, state.uiViewMode);
		Assert.False(state.lockWidgets);
		Assert.True(state.ApplyPlayMakerUIView());
		new GameObject("Reset").AddComponent<ResetTouchCounts>();
		Assert.False(state.isShowUIView);

		var container = state.uiContainer;
		// The container hangs from the camera at local z 10; with the camera at z -10 it sits at
		// world z 0.
		Assert.Same(Camera.main.transform, container.transform.parent);
		Assert.Equal(new Vector3(0f, 0f, 10f), container.transform.localPosition);
		Assert.NotNull(container.GetComponent<AdaptUIContainer>());

		// Both objects are inactive while appType is set, so JustToAppType sees its value on
		// activation; the free build destroys the paid-only object, which shows after one step.
		var paidOnly = new GameObject("PaidOnly");
		paidOnly.SetActive(false);
		paidOnly.AddComponent<JustToAppType>().appType = MageAppType.paid;
		var freeOnly = new GameObject("FreeOnly");
		freeOnly.SetActive(false);
		freeOnly.AddComponent<JustToAppType>().appType = MageAppType.free;
		paidOnly.SetActive(true);
		freeOnly.SetActive(true);
		StandIn.Engine.Step();
		Assert.True(paidOnly == null);
		Assert.True(freeOnly != null);

		var scene = AppSettings.instance.scene;
		// With _bannerIndex 2 and forceLoadBanner set, LoadScene(1) opens Banner, clears the flag
		// and still records 1 as loadingSceneIndex.
		scene.GetType().GetField("_bannerIndex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scene, 2);
		state.forceLoadBanner = true;
		state.LoadScene(1);
		StandIn.Engine.Step();
		Assert.Equal("Banner", SceneManager.GetActiveScene().name);
		Assert.False(state.forceLoadBanner);
		Assert.Equal(1, state.loadingSceneIndex);
	}

	[Fact]
	public void AnalyticsCallsBecomeCustomEvents()
	{
		// No scene is loaded; each call is logged as a custom event whose name comes from the
		// call. TrackEvent drops the category "Cat" and logs under the action "Level".
		var svc = AnalyticsService.instance;
		svc.TrackScreen("Menu");
		svc.TrackDeeplink("app://open");
		svc.TrackEvent("Cat", "Level", 3L);
		svc.TrackEvent("Shop", new Dictionary<string, object> { { "item", "ball" } });
		svc.TrackException(new System.InvalidOperationException("boom"));
		Assert.True(Logged("Analytics Location {value=Menu}"));
		Assert.True(Logged("Analytics Deeplink {value=app://open}"));
		Assert.True(Logged("Analytics Level {value=3}"));
		Assert.True(Logged("Analytics Shop {item=ball}"));
		Assert.True(Logged("Analytics Error {message=boom, type=InvalidOperationException"));

		// Tap aims through Camera.main at the collider's centre, so the camera and BoxCollider are
		// needed.
		MakeCamera();
		var play = new GameObject("Play");
		play.AddComponent<BoxCollider>();
		play.AddComponent<UAnal_PlayButton>();
		Tap(play);
		Assert.True(Logged("Analytics PlayButton {}"));
	}
}
