/*
 * Tests for link, support and review buttons tapped after the app has started. Buttons are made
 * with Button, tapped with TapAndWait, and the results are read from engine log lines and
 * PlayerPrefs counters. The gated case switches to German so that PassGate can answer the picture
 * gate.
 */
using System;
using UnityEngine;
using Xunit;

// J11: link and review buttons tapped after start-up, with and without the parental gate.
public class LinkTests : EngineTest
{
	readonly AppState app;

	public LinkTests()
	{
		// A static reset made before start-up and before any button exists in this test.
		ButtonWidget.ResetTouchInProcess();
		MakeCamera();
		AppState.Run();
		StandIn.Engine.Step(8);
		app = AppState.instance;
	}

	// A button as a scene holds it: fields set before Awake.
	static T Button<T>(string name, float x, Action<T> set = null) where T : BaseOpenUrlButton
	{
		var go = new GameObject(name);
		// Each test puts its buttons at different x positions, so that a tap lands on only one of
		// them.
		go.transform.position = new Vector3(x, 0f, 0f);
		// The collider is what the tap hits.
		go.AddComponent<BoxCollider>();
		return Added(go, set);
	}

	// Tap, then the wobble runs out and the action follows.
	static void TapAndWait(Component b)
	{
		Tap(b.gameObject);
		// 30 frames are enough for the wobble to finish and the action to run.
		StandIn.Engine.Step(30);
	}

	static int Count(string line)
	{
		// Counts log lines that equal the given line exactly.
		return StandIn.Engine.Log.FindAll(l => l == line).Count;
	}

	// The picture gate (German): tap the answer that the shown question asks for.
	static void PassGate()
	{
		var view = UnityEngine.Object.FindObjectOfType<BaseParentalGateController>().transform;
		string answer = null;
		// If several question rows are enabled, the last one wins; the answer is the last
		// character of that row's name.
		foreach (Transform row in view.Find("question"))
			if (row.GetComponent<Renderer>().enabled)
				answer = row.name.Substring(row.name.Length - 1);
		foreach (Transform slot in view.Find("answers"))
			if (slot.GetChild(0).name == answer)
				Tap(slot.gameObject);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void UrlButtonTapOpensItsUrlAndSendsEvents(bool gated)
	{
		var b = Button<UriOpenButton>("Link", -4f, u => {
			u.defaultUri = "https://example.com/kids";
			u.widgetSettings = new ButtonWidget.ButtonWidgetSettings { parentalGate = gated };
		});
		Assert.True(Logged("Analytics UriOpenButton {action=create, sender=Link}"));
		// The language is set after the button is created but before the tap.
		if (gated)
			app.currentLang = MageAppUILang.de;
		TapAndWait(b);
		Assert.True(Logged("Analytics UriOpenButton {action=touch, sender=Link}"));
		if (gated)
		{
			Assert.True(app.isShowParentalGate);
			// While the gate is open, no URL has been opened yet.
			Assert.False(Logged("OpenURL"));
			PassGate();
			Assert.False(app.isShowParentalGate);
		}
		Assert.True(Logged("Analytics UriOpenButton {action=open, sender=Link}"));
		Assert.Equal(1, Count("OpenURL https://example.com/kids"));
		// The per-type open counter stored in PlayerPrefs is 1 after a single open.
		Assert.Equal(1, PlayerPrefs.GetInt("mg_openUri_UriOpenButton"));

		UnityEngine.Object.Destroy(b.gameObject);
		StandIn.Engine.Step();
		Assert.True(Logged("Analytics UriOpenButton {action=destroy, sender=Link}"));
	}

	[Fact]
	public void EmptyOrLockedLinkOpensNothing()
	{
		// A SupportButton with nothing set logs no touch event when tapped.
		TapAndWait(Button<SupportButton>("Support", 0f));
		Assert.False(Logged("action=touch"));

		// With widgets locked, only the button with ignoreLockWidget set opens its URL.
		app.lockWidgets = true;
		var locked = Button<UriOpenButton>("Locked", 2f, u => u.defaultUri = "https://example.com/a");
		TapAndWait(locked);
		Assert.False(Logged("OpenURL"));
		var free = Button<UriOpenButton>("Free", 4f, u => {
			u.defaultUri = "https://example.com/b";
			u.ignoreLockWidget = true;
		});
		TapAndWait(free);
		Assert.False(Logged("OpenURL https://example.com/a"));
		Assert.True(Logged("OpenURL https://example.com/b"));
	}

	[Fact]
	public void ReviewButtonsOpenTheReviewPageAndCountOpens()
	{
		ReviewRequestProxy.RequestReview();
		Assert.True(Logged("OpenURL market://details?id=" + AppSettings.instance.appInfo.appId));
		// Deleting the stored count resets it before the button taps are counted.
		PlayerPrefs.DeleteKey(ReviewRequestProxy.keyReviewPlayerPrefs);
		TapAndWait(Button<ReviewButton>("Rate", -4f));
		Assert.True(Logged("Analytics ReviewButton {action=open, sender=Rate}"));
		string opened = StandIn.Engine.Log.Find(l => l.StartsWith("OpenURL "));
		Assert.Contains(AppSettings.instance.appInfo.appId, opened);
		Assert.Equal(1, ReviewRequestProxy.countOpenReview);
		// After one open, CanRequestReview is false, but a direct RequestReview still opens the
		// page again, which raises the count to 2.
		Assert.False(ReviewRequestProxy.CanRequestReview());
		ReviewRequestProxy.RequestReview();
		Assert.Equal(2, Count(opened));

		MonoBehaviour done = null;
		var dialog = new GameObject("RateDialog");
		var mage = Button<MageReviewButton>("RateView", 0f, m => { m.doneRequestReviewHandler = p => done = p; m.uiView = dialog; });
		// Just creating a MageReviewButton sets the ReviewView bit in uiViewMode.
		Assert.True((app.uiViewMode & MageAppUIViewMode.ReviewView) != 0);
		TapAndWait(mage);
		Assert.True(Logged("Analytics MageReviewButton {action=open, sender=RateView}"));
		Assert.Equal(3, Count(opened));
		// Unity's bool conversion of an object is false once it has been destroyed, so this checks
		// that the dialog is gone.
		Assert.False(dialog);
		// The stored count is now 2: one open from the ReviewButton and one from this button.
		Assert.Equal(2, PlayerPrefs.GetInt(ReviewRequestProxy.keyReviewPlayerPrefs));
		UnityEngine.Object.Destroy(mage.gameObject);
		StandIn.Engine.Step();
		// Destroying the button calls the done handler with the button itself and clears
		// ReviewView.
		Assert.Same(mage, done);
		Assert.Equal(MageAppUIViewMode.NormalView, app.uiViewMode & MageAppUIViewMode.ReviewView);
	}
}
