/*
 * Tests the button widgets and selection reactions by driving the pointer: the constructor starts
 * the app so pointer input reaches widgets as messages, and each test puts colliders before the
 * camera, presses and releases over them or moves away, steps frames and checks scale, colours,
 * shown views and actions. The static touch-in-process flags of both widget bases are cleared
 * first, so a touch left from an earlier test can't block this one. shown counts the
 * before-create-view messages, one for each view a button opens.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J8 button widgets (ButtonWidget through ActiveUIView, ButtonWidgetStd); J12 selection reactions.
public class ButtonTests : EngineTest
{
	/// <summary>
	/// Counts DoTouch calls, to show when and how often a standard widget acts.
	/// </summary>
	class StdButton : ButtonWidgetStd
	{
		public int touches;
		protected override void DoTouch() { touches++; }
	}

	class Choice : BaseSelectedButtonWidget
	{
		public int actions;
		protected override void DoAction() { actions++; }
	}

	int shown;

	public ButtonTests()
	{
		ButtonWidget.ResetTouchInProcess();
		ButtonWidgetStd.ResetTouchInProcess();
		// The app's start: AppState makes InputMT (usingInputMT), which turns pointer input into messages.
		MakeCamera();
		AppState.Run();
		StandIn.Engine.Step(8);
		Messenger.AddListener<MageAppUIViewMode>("MageAppUIViewEvent.BeforeCreateUIView", m => shown++);
	}

	/// <summary>
	/// An object at (x, y, 0) with a box collider, the part the pointer hits.
	/// </summary>
	internal static GameObject Box(string name, float x, float y = 0f)
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0f);
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// <summary>
	/// A button that, once acted on, shows view in InfoView mode.
	/// </summary>
	static ActiveUIView ShowButton(string name, float x, GameObject view)
	{
		var b = Box(name, x).AddComponent<ActiveUIView>();
		b.UIView = view;
		b.modeUIView = MageAppUIViewMode.InfoView;
		return b;
	}

	/// <summary>
	/// Moves the mouse to the collider's centre in screen pixels through the main camera, sets
	/// button 0 and runs one frame, so a press and a release take two calls.
	/// </summary>
	static void PointAt(GameObject go, bool down)
	{
		StandIn.Engine.SetMousePosition(Camera.main.WorldToScreenPoint(go.GetComponent<Collider>().bounds.center));
		StandIn.Engine.SetMouseButton(0, down);
		StandIn.Engine.Step();
	}

	static Renderer WithRenderer(GameObject go)
	{
		var r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
		return r;
	}

	[Fact]
	public void TapPressesClicksWobblesThenActsOnce()
	{
		var view = new GameObject("View");
		view.SetActive(false);
		var b = ShowButton("Show", 0f, view);
		// A press shrinks the button to 0.9, and the release plays the shared click sound.
		PointAt(b.gameObject, true);
		Assert.Equal(new Vector3(0.9f, 0.9f, 1f), b.transform.localScale);
		PointAt(b.gameObject, false);
		Assert.True(GameObject.Find("_auto_AudioClick").GetComponent<AudioSource>().isPlaying);
		// After 4 frames the button wobbles above 1.05 but the view is still hidden; by frame 24
		// it shows, the scale is back to one and exactly one view message was sent.
		StandIn.Engine.Step(4);
		Assert.True(b.transform.localScale.x > 1.05f);
		Assert.False(view.activeSelf);
		StandIn.Engine.Step(20);
		Assert.True(view.activeSelf);
		Assert.Equal(Vector3.one, b.transform.localScale);
		Assert.Equal(1, shown);
		Assert.Equal(MageAppUIViewMode.InfoView, AppState.instance.uiViewMode);
	}

	[Fact]
	public void BusyOrLockedButtonRefusesTap()
	{
		var viewA = new GameObject("A");
		var viewB = new GameObject("B");
		viewA.SetActive(false);
		viewB.SetActive(false);
		var a = ShowButton("ShowA", -3f, viewA);
		var b = ShowButton("ShowB", 3f, viewB);
		// The second tap on A and the tap on B come while A's touch is still in process, so only
		// A's view opens.
		Tap(a.gameObject);
		Tap(a.gameObject);
		Tap(b.gameObject);
		StandIn.Engine.Step(30);
		Assert.True(viewA.activeSelf);
		Assert.False(viewB.activeSelf);
		Assert.Equal(1, shown);
		// lockWidgets refuses every tap until it is cleared.
		AppState.instance.lockWidgets = true;
		Tap(b.gameObject);
		StandIn.Engine.Step(30);
		Assert.False(viewB.activeSelf);
		AppState.instance.lockWidgets = false;
		Tap(b.gameObject);
		StandIn.Engine.Step(30);
		Assert.True(viewB.activeSelf);
	}

	[Fact]
	public void CanExecuteTurnsColliderOffAndOn()
	{
		var view = new GameObject("View");
		view.SetActive(false);
		var b = ShowButton("Show", 0f, view);
		// Turning canExecute off disables the collider at once, without a frame passing, so taps
		// miss the button.
		b.widgetSettings.canExecute = false;
		Assert.False(b.GetComponent<Collider>().enabled);
		Tap(b.gameObject);
		StandIn.Engine.Step(30);
		Assert.False(view.activeSelf);
		b.widgetSettings.canExecute = true;
		Assert.True(b.GetComponent<Collider>().enabled);
		Tap(b.gameObject);
		StandIn.Engine.Step(30);
		Assert.True(view.activeSelf);
	}

	[Fact]
	public void StdButtonWithAsyncTouchActsOnceDuringWobble()
	{
		var go = Box("Std", 0f);
		// asyncTouch runs DoTouch while the wobble plays: not on the tap frame, once within two
		// frames and never again, with the scale back to one by the end.
		var b = Added<StdButton>(go, c => c.widgetSettings = new ButtonWidgetStd.ButtonWidgetSettings { touchEffect = new TouchEffectParameters(), asyncTouch = true });
		StandIn.Engine.Step();
		Tap(go);
		Assert.Equal(0, b.touches);
		StandIn.Engine.Step(2);
		Assert.Equal(1, b.touches);
		Assert.NotEqual(Vector3.one, go.transform.localScale);
		StandIn.Engine.Step(30);
		Assert.Equal(1, b.touches);
		Assert.Equal(Vector3.one, go.transform.localScale);
	}

	[Fact]
	public void SelectReactionFollowsCurvesOnEnterAndExit()
	{
		var go = Box("Sel", 0f);
		go.AddComponent<Animation>();
		var r = WithRenderer(go);
		var s = go.AddComponent<ButtonSelectReaction>();
		s.scaleAmount = 0.5f;
		s.scaleCurve = AnimationCurve.Linear(0f, 0f, 1f, 2f);
		s.alphaAmount = 0.8f;
		s.animEnter = "Jump";
		// Pressing starts animEnter and grows the scale along the curve; alpha follows at (scale −
		// 1) × 0.8, so scale 1.5 gives 0.4.
		PointAt(go, true);
		Assert.True(go.GetComponent<Animation>().IsPlaying("Jump"));
		StandIn.Engine.Step(3);
		float x = go.transform.localScale.x;
		Assert.InRange(x, 1.1f, 1.9f);
		Assert.Equal((x - 1f) * 0.8f, r.material.color.a, 3);
		StandIn.Engine.Step(10);
		Assert.Equal(2f, go.transform.localScale.x, 4);
		Assert.Equal(0.8f, r.material.color.a, 4);
		// Moving the pointer off while still pressed runs the exit, so by the release the scale is
		// 1 and alpha 0.
		StandIn.Engine.SetMousePosition(Vector3.zero);
		StandIn.Engine.Step(12);
		StandIn.Engine.SetMouseButton(0, false);
		StandIn.Engine.Step();
		Assert.Equal(1f, go.transform.localScale.x, 4);
		Assert.Equal(0f, r.material.color.a, 4);
	}

	[Fact]
	public void SelectReaction2DrivesEveryListedObject()
	{
		var go = Box("Sel2", 0f);
		var part = new GameObject("Part");
		var fade = WithRenderer(go);
		fade.sharedMaterial.SetFloat("_Fade", 0f);
		var plain = WithRenderer(part);
		// Every listed object is driven, and with alphaMatShared the float named by alphaPropName
		// is set on the shared material.
		Added<ButtonSelectReaction2>(go, s =>
		{
			s.scaleObjects = new List<GameObject> { go, part };
			s.alphaObjects = new List<GameObject> { go, part };
			s.scaleAmount = 1f;
			s.alphaAmount = 1f;
			s.alphaMatShared = true;
			s.alphaPropName = "_Fade";
			s.alphaPropIsVector = false;
		});
		// Held for 12 frames, both objects scale to 2 and _Fade reaches 1; after leaving, Part is
		// back to one and its renderer is off.
		PointAt(go, true);
		StandIn.Engine.Step(12);
		Assert.Equal(new Vector3(2f, 2f, 2f), part.transform.localScale);
		Assert.Equal(2f, go.transform.localScale.x, 4);
		Assert.Equal(1f, fade.sharedMaterial.GetFloat("_Fade"), 4);
		Assert.True(plain.enabled);
		StandIn.Engine.SetMousePosition(Vector3.zero);
		StandIn.Engine.Step(12);
		Assert.Equal(Vector3.one, part.transform.localScale);
		Assert.False(plain.enabled);
	}

	[Fact]
	public void ToggleFlipsObjectsOrRenderersOnPress()
	{
		var go = Box("Toggle", 0f);
		var on = new GameObject("On");
		var off = new GameObject("Off");
		var t = Added<ButtonToggleReaction>(go, c => { c.objOn = on; c.objOff = off; });
		Assert.False(on.activeSelf);
		Tap(go);
		Assert.True(t.isOn && on.activeSelf && !off.activeSelf);
		// With toggleRenderer the renderers flip instead of the objects, so On stays active while
		// its renderer goes off.
		t.toggleRenderer = true;
		var onR = WithRenderer(on);
		var offR = WithRenderer(off);
		Tap(go);
		Assert.False(t.isOn || onR.enabled);
		Assert.True(offR.enabled && on.activeSelf);
	}

	[Fact]
	public void SelectedWidgetTintsWhilePressedThenActs()
	{
		var go = Box("Choice", 0f);
		var r = WithRenderer(go);
		r.sharedMaterial.color = Color.white;
		var c = go.AddComponent<Choice>();
		// Pressing tints the material with selectingColor; leaving before the release clears it
		// and gives no action.
		PointAt(go, true);
		Assert.Equal(c.selectingColor, r.material.color);
		StandIn.Engine.SetMousePosition(Vector3.zero);
		StandIn.Engine.Step();
		Assert.Equal(Color.white, r.material.color);
		StandIn.Engine.SetMouseButton(0, false);
		StandIn.Engine.Step();
		Assert.Equal(0, c.actions);
		// A press and release over the widget act once, untint it and play the click.
		PointAt(go, true);
		PointAt(go, false);
		Assert.Equal(1, c.actions);
		Assert.Equal(Color.white, r.material.color);
		Assert.True(GameObject.Find("_auto_AudioClick").GetComponent<AudioSource>().isPlaying);
	}
}
