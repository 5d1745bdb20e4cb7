/*
 * Drives the get-full-version view, the offer to switch to the installed full app, the premium
 * lock components and DebugTools. StartApp writes AppSettings, with in-app purchases off and the
 * private _trackFullVersion set through reflection, before AppState.Run, then steps start-up
 * frames. Views are opened by Messenger broadcasts. Outcomes are read from Logged lines (OpenURL,
 * analytics, PlayMaker events), from objects found in the scene and from the closed counter.
 * Installing the full app means adding its id to StandIn.Device.InstalledApps.
 */
using System;
using System.Reflection;
using BugoSDK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// J15 get full version, J16 switch to the installed full app, J17 premium locks and the debug tools.
public class FullVersionTests : EngineTest
{
	/// <summary>
	/// The full app's id; the market URL and the OpenApp log line asserted below are built from it.
	/// </summary>
	const string FullApp = "com.example.kidsgame";
	AppState app;
	/// <summary>
	/// Counts mg_gfvAfterCloseUIView broadcasts; a fresh instance per test makes it start at 0 each
	/// time.
	/// </summary>
	int closed;

	public FullVersionTests()
	{
		// ButtonWidget's touch state is static, so it is reset and no touch in process is carried
		// in from another test.
		ButtonWidget.ResetTouchInProcess();
	}

	// A free build without in-app purchases starts GFVController; trackFullVersion also starts FVTSwitchAppController.
	void StartApp(bool trackFullVersion = false)
	{
		AppSettings.instance.iap.enabled = false;
		var info = AppSettings.instance.appInfo;
		// The settings are written before AppState.Run, so start-up sees the purchase and tracking
		// flags.
		info.GetType().GetField("_trackFullVersion", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(info, trackFullVersion);
		MakeCamera();
		AppState.Run();
		StandIn.Engine.Step(8);
		app = AppState.instance;
		Messenger.AddListener("mg_gfvAfterCloseUIView", () => closed++);
	}

	static GameObject ShowFullVersionView()
	{
		Messenger.Broadcast<GameObject, GameObject>("mg_gfvCreateUIView", null, null);
		return GameObject.Find("GetFullVersionUIView");
	}

	static void StepUntil(Func<bool> done)
	{
		// Steps at most 60 frames. A condition that never holds just ends the loop, and the
		// assertion after the call reports it.
		for (int i = 0; i < 60 && !done(); i++)
			StandIn.Engine.Step();
	}

	static void TapAt(Vector3 screen)
	{
		StandIn.Engine.SetMousePosition(screen);
		StandIn.Engine.SetMouseButton(0, true);
		StandIn.Engine.Step();
		StandIn.Engine.SetMouseButton(0, false);
		StandIn.Engine.Step();
	}

	[Fact]
	public void FullAppInstalledWhileAwayOffersTheSwitchOnReturn()
	{
		StartApp(true);
		// While paused, the installed app brings no switch button even after 10 frames; resuming
		// brings the check that shows it.
		StandIn.Engine.Pause(true);
		StandIn.Device.InstalledApps.Add(FullApp);
		StandIn.Engine.Step(10);
		Assert.Null(Object.FindObjectOfType<FVTSwitchAppButton>());
		StandIn.Engine.Pause(false);
		StandIn.Engine.Step(10);
		Assert.NotNull(Object.FindObjectOfType<FVTSwitchAppButton>());
	}

	// A UI button on a screen-space canvas with an EventSystem, at x pixels across, 100 up.
	static Button UIButton(string name, float x)
	{
		var canvas = Object.FindObjectOfType<Canvas>();
		if (!canvas)
		{
			canvas = new GameObject("Canvas").AddComponent<Canvas>();
			new GameObject("EventSystem").AddComponent<EventSystem>();
		}
		var go = new GameObject(name);
		go.AddComponent<RectTransform>();
		go.transform.SetParent(canvas.transform);
		// Click taps transform.position as a screen point; on a screen-space overlay canvas,
		// Unity's default render mode, positions are in pixels.
		go.transform.position = new Vector3(x, 100f, 0f);
		return go.AddComponent<Button>();
	}

	static void Click(Button b)
	{
		TapAt(b.transform.position);
	}

	[Fact]
	public void FullVersionViewOpensTheStorePageThenClosesAfterTheWait()
	{
		StartApp();
		// shown keeps the last mg_gfvShowUIView result: true for the first request, false when the
		// view is asked for again while it is up.
		bool? shown = null;
		Messenger.AddListener<bool>("mg_gfvShowUIView", r => shown = r);
		app.currentLang = MageAppUILang.ru;
		var view = ShowFullVersionView();
		Assert.True(shown);
		Assert.NotNull(view);
		Assert.True(app.isShowUIView);
		ShowFullVersionView();
		Assert.False(shown);

		Tap(view.transform.Find("ButtonGetFullVersion").gameObject);
		StepUntil(() => Logged("OpenURL"));
		Assert.True(Logged("OpenURL market://details?id=" + FullApp));
		Assert.Equal(1, PlayerPrefs.GetInt("mg_openUri_GetFullVersionButton"));
		Assert.True(Logged("PlayMaker event MG_GFV_BEFORE_CLOSE_UIVIEW"));
		Assert.True(view != null);
		// The view outlives the OpenURL: it still exists here, and it is gone 13 frames later with
		// exactly one close broadcast.
		StandIn.Engine.Step(13);
		Assert.True(view == null);
		Assert.Equal(1, closed);
		Assert.True(Logged("PlayMaker event MG_GFV_CLOSE_UIVIEW"));
		Assert.False(app.isShowUIView);
	}

	[Fact]
	public void CloseButtonOrBackKeyClosesLockedBuyButtonOpensNothing()
	{
		StartApp();
		var view = ShowFullVersionView();
		// lockWidgets stops only the buy button here. No OpenURL is logged, yet both the close
		// button and Escape close the view, so closed ends at 2.
		app.lockWidgets = true;
		Tap(view.transform.Find("ButtonGetFullVersion").gameObject);
		StandIn.Engine.Step(30);
		Assert.False(Logged("OpenURL"));
		Tap(view.transform.Find("ButtonClose").gameObject);
		StandIn.Engine.Step(40);
		Assert.True(view == null);

		view = ShowFullVersionView();
		StandIn.Engine.SetKey(KeyCode.Escape, true);
		StandIn.Engine.Step();
		StandIn.Engine.SetKey(KeyCode.Escape, false);
		StandIn.Engine.Step(40);
		Assert.True(view == null);
		Assert.Equal(2, closed);
		Assert.False(Logged("OpenURL"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void InstalledFullAppClearsTheSceneAndOffersTheSwitch(bool noController)
	{
		bool reloaded = false;
		// Loading the Logo scene sets reloaded and makes a BugoGlobal, so reloaded shows whether
		// closing the switch view restarted the app.
		StandIn.Engine.AddScene("Logo", () => {
			reloaded = true;
			new GameObject("Bugo").AddComponent<BugoGlobal>();
		});
		StandIn.Device.InstalledApps.Add(FullApp);
		var toy = new GameObject("Toy");
		StartApp(true);
		StandIn.Engine.Step(10);
		// With the full app installed at start, the object already in the scene is destroyed and
		// the switch view is created.
		Assert.True(toy == null);
		Assert.True(Logged("Analytics FVTSwitchAppController {action=create"));
		var button = Object.FindObjectOfType<FVTSwitchAppButton>();
		Assert.Equal("SwitchAppUIView(Clone)", button.transform.root.name);

		Tap(button.gameObject);
		Assert.True(Logged("Analytics FVTSwitchAppController {action=open"));
		Assert.True(Logged("OpenApp " + FullApp + " (new task)"));

		if (noController)
			Messenger.eventTable.Remove("mg_fvtAction");
		TapAt(new Vector3(20f, 20f, 0f));
		StandIn.Engine.Step(5);
		// Traced: with noController true, Application.Quit is logged, there is no close analytics,
		// the button stays and there is no reload; with false, all four are the opposite.
		Assert.Equal(noController, Logged("Application.Quit"));
		Assert.Equal(!noController, Logged("Analytics FVTSwitchAppController {action=close"));
		Assert.Equal(!noController, button == null);
		Assert.Equal(!noController, reloaded);
	}

	[Fact]
	public void BuyButtonOffersTheSwitchOnceTheFullAppIsInstalled()
	{
		StartApp(true);
		Assert.Null(Object.FindObjectOfType<FVTSwitchAppButton>());
		var view = ShowFullVersionView();
		// Installed after the view opened but before the tap, so the buy button offers the switch
		// instead of the store link.
		StandIn.Device.InstalledApps.Add(FullApp);
		Tap(view.transform.Find("ButtonGetFullVersion").gameObject);
		StandIn.Engine.Step(30);
		Assert.False(Logged("OpenURL"));
		Assert.NotNull(Object.FindObjectOfType<FVTSwitchAppButton>());

		// On a portrait screen the switch offers its portrait view.
		Restart();
		// A 768 by 1024 screen is taller than wide, which picks SwitchAppUIView_P instead of
		// SwitchAppUIView.
		Screen.SetResolution(768, 1024, false);
		StandIn.Device.InstalledApps.Add(FullApp);
		StartApp(true);
		StandIn.Engine.Step(10);
		Assert.Equal("SwitchAppUIView_P(Clone)", Object.FindObjectOfType<FVTSwitchAppButton>().transform.root.name);
	}

	static Button LabelledButton(string name, float x)
	{
		var b = UIButton(name, x);
		// The Text child gives GetComponentInChildren<Text> a label through which the button's
		// state is read.
		new GameObject("Label").AddComponent<Text>().transform.SetParent(b.transform);
		return b;
	}

	[Fact]
	public void LocksShowWhileNotPremiumAndTapAsksAuth()
	{
		var button = UIButton("LockButton", 100f);
		var lockButton = button.gameObject;
		// lockButton and picture start inactive and are shown after one step because the user is
		// not premium. open starts active and is hidden, since its switcher has alwaysUnlock.
		lockButton.SetActive(false);
		var holder = new GameObject("Lock").AddComponent<BugoLockButton>();
		holder.lockButton = button;
		var picture = new GameObject("LockPicture");
		picture.SetActive(false);
		new GameObject("Locked").AddComponent<BugoLockGameObject>().lockGameObject = picture;
		var open = new GameObject("OpenPicture");
		var unlocked = new GameObject("Unlocked").AddComponent<BugoLockGameObject>();
		unlocked.lockGameObject = open;
		unlocked.alwaysUnlock = true;
		StandIn.Engine.Step();
		Assert.True(lockButton.activeSelf && picture.activeSelf);
		Assert.False(open.activeSelf);

		Click(button);
		// The tap runs the auth check, which answers not premium, so every lock stays as it was.
		Assert.True(Logged("Bugo Auth -> not premium"));
		Assert.True(lockButton.activeSelf);
		Assert.False(open.activeSelf);

		Object.Destroy(holder);
		StandIn.Engine.Step();
		// With the BugoLockButton destroyed, a later Auth no longer reactivates the button.
		lockButton.SetActive(false);
		BugoHelper.Auth();
		Assert.False(lockButton.activeSelf);
	}

	[Fact]
	public void DebugToolsWorkOnlyInTheWindowsEditor()
	{
		var offDevice = new GameObject("DebugTools").AddComponent<DebugTools>();
		// On the default platform, DebugTools deactivates its own object.
		Assert.False(offDevice.gameObject.activeSelf);

		StandIn.Device.Platform = RuntimePlatform.WindowsEditor;
		var tools = new GameObject("DebugTools").AddComponent<DebugTools>();
		tools.DebugToolsButton = UIButton("Toggle", 100f);
		tools.DebugToolsPanel = new GameObject("Panel");
		tools.DebugToolsPanel.SetActive(false);
		tools.CurrentState = new GameObject("State").AddComponent<Text>();
		tools.AuthReturnButton = LabelledButton("Return", 300f);
		tools.AuthChangeButton = LabelledButton("Change", 500f);
		StandIn.Engine.Step();
		Assert.True(tools.gameObject.activeSelf);

		// Toggle shows the panel and the state text. Return flips the auth-return flag and its
		// label. Change runs auth again, still not premium, so the state stays False.
		Click(tools.DebugToolsButton);
		Assert.True(tools.DebugToolsPanel.activeSelf);
		Assert.Equal("Auth : False", tools.CurrentState.text);
		Click(tools.AuthReturnButton);
		Assert.True(Logged("Bugo DebugAuthReturnSet True"));
		Assert.Equal("Auth Return :True", tools.AuthReturnButton.GetComponentInChildren<Text>().text);
		Click(tools.AuthChangeButton);
		Assert.True(Logged("Bugo DebugAuthChange True -> not premium"));
		Assert.Equal("Auth : False", tools.CurrentState.text);
	}
}
