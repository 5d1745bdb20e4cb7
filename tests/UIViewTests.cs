/*
 * Tests opening and closing UI views through buttons and the screen fader. The constructor resets
 * ButtonWidget's touch state, makes a camera and runs AppState for 8 frames so uiContainer exists.
 * It then records three view events into events as "event mode". Buttons get their fields before
 * activation. StepUntil advances frames until a condition holds or a limit is reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J9 UI views: OpenUIView, CloseUIView, ActiveUIView, InfoButton, MgScreenFaderController.
public class UIViewTests : EngineTest
{
	readonly List<string> events = new List<string>();
	GameObject container;

	public UIViewTests()
	{
		ButtonWidget.ResetTouchInProcess();
		MakeCamera();
		AppState.Run();
		StandIn.Engine.Step(8);
		container = AppState.instance.uiContainer;
		// Each listener keeps its own event name, so every entry names the message that produced
		// it.
		foreach (var e in new[] { "BeforeCreateUIView", "CloseUIView", "AfterCloseUIView" })
			Messenger.AddListener<MageAppUIViewMode>("MageAppUIViewEvent." + e, m => events.Add(e + " " + m));
	}

	static T Button<T>(string name, float x, Action<T> set = null) where T : ButtonWidget
	{
		// Buttons sit at y -3, and the x of -3 or 3 keeps two buttons in one test apart.
		return Added(ButtonTests.Box(name, x, -3f), set);
	}

	static int StepUntil(Func<bool> done, int max = 120)
	{
		int n = 0;
		// If the condition never holds, StepUntil returns max and the asserts that follow fail.
		while (!done() && n < max)
		{
			StandIn.Engine.Step();
			n++;
		}
		return n;
	}

	static float FaderAlpha
	{
		// Reads 0 until a fader exists, so waiting for a positive alpha also waits for the fader
		// to be created.
		get { return MgScreenFaderController.instance ? MgScreenFaderController.instance.alpha : 0f; }
	}

	MageAppUIViewMode Mode
	{
		get { return AppState.instance.uiViewMode; }
	}

	[Fact]
	public void TapOpensViewUnderContainerAndCloseTapDestroysIt()
	{
		var open = Button<OpenUIView>("Open", -3f, b => b.modeUIView = MageAppUIViewMode.InfoView);
		Tap(open.gameObject);
		StandIn.Engine.Step(25);
		Transform view = container.transform.Find("infoUIView(Clone)");
		Assert.NotNull(view);
		Assert.Equal(MageAppUIViewMode.InfoView, Mode);
		// A second tap while the view is open adds no second view, so the container keeps one
		// child.
		Tap(open.gameObject);
		StandIn.Engine.Step(25);
		Assert.Equal(1, container.transform.childCount);
		Tap(view.Find("ButtonClose").gameObject);
		StandIn.Engine.Step(25);
		// Unity's bool test on a destroyed Transform is false.
		Assert.False(view);
		Assert.Equal(MageAppUIViewMode.NormalView, Mode);
		Assert.Equal(new[] { "BeforeCreateUIView InfoView", "CloseUIView InfoView", "AfterCloseUIView InfoView" }, events);
	}

	[Fact]
	public void FadedOpenThenEscapeCloses()
	{
		var open = Button<OpenUIView>("Open", -3f, b => { b.modeUIView = MageAppUIViewMode.InfoView; b.fading = true; });
		Tap(open.gameObject);
		// The fader fades in over 30 frames with the button's collider off. The view appears 10 to
		// 14 frames later, and the fader clears over about 45 frames before the collider turns
		// back on.
		StepUntil(() => FaderAlpha > 0f);
		Assert.False(open.GetComponent<Collider>().enabled);
		Assert.True(FaderAlpha < 0.1f);
		StandIn.Engine.Step(30);
		Assert.Equal(1f, FaderAlpha);
		Assert.Equal(0, container.transform.childCount);
		int frames = StepUntil(() => container.transform.childCount > 0);
		Assert.InRange(frames, 10, 14);
		Assert.Equal(1f, FaderAlpha, 1);
		StandIn.Engine.Step(15);
		Assert.InRange(FaderAlpha, 0.3f, 0.7f);
		StandIn.Engine.Step(30);
		Assert.Equal(0f, FaderAlpha);
		Assert.True(open.GetComponent<Collider>().enabled);
		Assert.Equal(MageAppUIViewMode.InfoView, Mode);
		// Escape held for one frame closes the view as the close button would.
		StandIn.Engine.SetKey(KeyCode.Escape, true);
		StandIn.Engine.Step();
		StandIn.Engine.SetKey(KeyCode.Escape, false);
		StandIn.Engine.Step(25);
		Assert.Equal(0, container.transform.childCount);
		Assert.Equal(MageAppUIViewMode.NormalView, Mode);
	}

	[Fact]
	public void InfoButtonFadesInItsViewAndFadedCloseClearsIt()
	{
		var info = Button<InfoButton>("Info", 3f, b => b.infoSettings = new InfoButton.InfoButtonSettings());
		StandIn.Engine.Step();
		Tap(info.gameObject);
		StepUntil(() => container.transform.childCount > 0);
		Transform view = container.transform.Find("InfoUIViewControl");
		Assert.NotNull(view);
		// Only the InfoView bit is checked.
		Assert.Equal(MageAppUIViewMode.InfoView, Mode & MageAppUIViewMode.InfoView);
		StandIn.Engine.Step(35);
		Assert.Equal(0f, FaderAlpha);
		var close = view.Find("ButtonClose").GetComponent<CloseUIView>();
		close.fading = true;
		Tap(close.gameObject);
		// A faded close locks widgets and sets FadingView; the view lasts until alpha reaches 1,
		// and lockWidgets clears once it is destroyed.
		StepUntil(() => AppState.instance.lockWidgets);
		Assert.Equal(MageAppUIViewMode.FadingView, Mode);
		StandIn.Engine.Step(30);
		Assert.True(view);
		Assert.Equal(1f, FaderAlpha);
		StepUntil(() => !view);
		Assert.False(AppState.instance.lockWidgets);
		StandIn.Engine.Step(31);
		Assert.Equal(0f, FaderAlpha);
		Assert.Equal(MageAppUIViewMode.NormalView, Mode);
		Assert.Equal("AfterCloseUIView InfoView", events[events.Count - 1]);

		// A portrait screen takes the portrait view.
		Screen.SetResolution(768, 1024, false);
		// At 768 by 1024 the height exceeds the width, and the _P variant of the view is created.
		Tap(info.gameObject);
		StepUntil(() => container.transform.childCount > 0);
		Assert.NotNull(container.transform.Find("InfoUIViewControl_P"));
	}

	[Fact]
	public void ActiveUIViewShowsAndHidesView()
	{
		var view = new GameObject("Help");
		view.SetActive(false);
		// Both buttons share one inactive Help object; makeActive false makes Hide deactivate it,
		// and the events show no AfterCloseUIView for this path.
		var show = Button<ActiveUIView>("Show", -3f, b => { b.UIView = view; b.modeUIView = MageAppUIViewMode.HelpView; });
		var hide = Button<ActiveUIView>("Hide", 3f, b => { b.UIView = view; b.modeUIView = MageAppUIViewMode.HelpView; b.makeActive = false; });
		Tap(show.gameObject);
		StandIn.Engine.Step(25);
		Assert.True(view.activeSelf);
		Assert.Equal(MageAppUIViewMode.HelpView, Mode);
		Tap(hide.gameObject);
		StandIn.Engine.Step(25);
		Assert.False(view.activeSelf);
		Assert.Equal(MageAppUIViewMode.NormalView, Mode);
		Assert.Equal(new[] { "BeforeCreateUIView HelpView", "CloseUIView HelpView" }, events);
	}
}
