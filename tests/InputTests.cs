/*
 * MTRecorder appends each InputMT message its object receives to one static list, which InputTests
 * reads as got and empties before each test. The tests place colliders in front of the camera from
 * MakeCamera, feed mouse, touch and key state to StandIn.Engine, step frames and compare the order
 * of recorded messages. They also check PlayMaker events, highlight broadcasts, MouseEmulator,
 * Looker, TouchEffect, CleanTVComponents and InputMTMenu selection. ResetInputMT resets InputMT's
 * static state through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Beldero.Utils;
using UnityEngine;
using Xunit;

// Records the InputMT messages its object gets, as "<object> <message>" (OnMouseOverMT left out: it comes every frame).
public class MTRecorder : MonoBehaviour
{
	/// <summary>
	/// Static, so recorders on different objects append to one list in the order InputMT sends, and
	/// that order is what the assertions compare.
	/// </summary>
	public static readonly List<string> Got = new List<string>();
	void Add(string m) { Got.Add(name + " " + m); }
	void OnMouseEnterMT() { Add("Enter"); }
	void OnMouseExitMT() { Add("Exit"); }
	void OnMouseDownMT() { Add("Down"); }
	void OnMouseDragMT() { Add("Drag"); }
	void OnMouseUpMT() { Add("Up"); }
	void OnMouseUpAsButtonMT() { Add("UpAsButton"); }
	void OnMouseNavigateRightMT() { Add("NavigateRight"); }
	void OnMouseNavigateDownMT() { Add("NavigateDown"); }
	void OnMouseNavigateUpMT() { Add("NavigateUp"); }
}

// J18 pointer input, J19 menu navigation.
public class InputTests : EngineTest
{
	/// <summary>
	/// got refers to the same static list; the constructor clears it because statics outlive each
	/// test instance.
	/// </summary>
	readonly List<string> got = MTRecorder.Got;

	public InputTests()
	{
		got.Clear();
	}

	// InputMT keeps its pointer, frame and menu state in statics: start as a fresh run would (settings stay).
	internal static void ResetInputMT()
	{
		// Skips constants, DEFAULT_ fields, _touch fields and auto-property backing fields. menus
		// gets a new empty list, last_frame and tracking_id get -1, other value types get their
		// default (a bool false, a float 0), and references get null.
		foreach (var f in typeof(InputMT).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			if (!f.IsLiteral && !f.Name.StartsWith("DEFAULT_") && !f.Name.StartsWith("_touch") && !f.Name.Contains("BackingField"))
				f.SetValue(null, f.Name == "menus" ? new List<InputMTMenu>() : f.Name == "last_frame" || f.Name == "tracking_id" ? -1
					: f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
	}

	static GameObject Box(string name, float x, float y, GameObject parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, 0f);
		go.AddComponent<BoxCollider>();
		go.AddComponent<MTRecorder>();
		return go;
	}

	static Vector3 At(float x, float y)
	{
		// Maps a point on the z = 0 plane to screen pixels through Camera.main, so positions in
		// the tests are given in world units.
		return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
	}

	static Touch Finger(int id, Vector3 at, TouchPhase phase)
	{
		return new Touch { fingerId = id, position = at, phase = phase };
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// Compares by distance, within 0.001 units.
		Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
	}

	static string Name(GameObject go)
	{
		// Uses Unity's null check, so a missing object prints "-" and the first highlight, which
		// starts from nothing, reads "->A".
		return go ? go.name : "-";
	}

	[Fact]
	public void J18_MousePressDragReleaseSendsMTMessagesAndPlayMakerEvents()
	{
		MakeCamera();
		// An overlay camera in front that clears depth only is looked through.
		var overlay = new GameObject("Overlay").AddComponent<Camera>();
		overlay.depth = 10f;
		overlay.clearFlags = CameraClearFlags.Depth;
		overlay.cullingMask = 0;
		GameObject a = Box("A", -2f, 0f), b = Box("B", 2f, 0f);
		var fsm = a.AddComponent<PlayMakerFSM>().Fsm;
		var lights = new List<string>();
		Messenger.AddListener<GameObject, GameObject>("OnHightlightChange", (from, to) => lights.Add(Name(from) + ">" + Name(to)));
		var input = MonoBehaviourSingleton<InputMT>.Instance;
		StandIn.Engine.Step();

		Tap(a);
		Assert.Equal(new[] { "A Enter", "A Down", "A Drag", "A UpAsButton", "A Up" }, got);
		// The FSM also receives MouseMT/Over events, which MTRecorder does not record.
		Assert.Equal(new[] { "MouseMT/Enter", "MouseMT/Over", "MouseMT/Down", "MouseMT/Drag", "MouseMT/Over", "MouseMT/UpAsButton", "MouseMT/Up" }, fsm.EventsSent);

		// Pressed on A, dragged onto B and released there: A is left (Exit) and only gets Up, B gets no Down.
		got.Clear();
		StandIn.Engine.SetMousePosition(At(-2f, 0f));
		StandIn.Engine.SetMouseButton(0, true);
		StandIn.Engine.Step();
		StandIn.Engine.SetMousePosition(At(2f, 0f));
		StandIn.Engine.Step();
		StandIn.Engine.SetMouseButton(0, false);
		StandIn.Engine.Step();
		// Traced: pressing on A gives Down and Drag, moving onto B gives A Exit, B Enter and
		// another A Drag, and the release gives only A Up, with no UpAsButton and nothing for B.
		Assert.Equal(new[] { "A Down", "A Drag", "A Exit", "B Enter", "A Drag", "A Up" }, got);
		Assert.Equal(new[] { "->A", "A>B" }, lights);
		Near(At(2f, 0f), InputMT.mousePosition);
	}

	[Fact]
	public void J18_TouchIsTrackedAndANewFingerOverAColliderTakesOver()
	{
		MakeCamera();
		GameObject a = Box("A", -2f, 0f), b = Box("B", 2f, 0f);
		var input = MonoBehaviourSingleton<InputMT>.Instance;
		StandIn.Engine.Step();
		Vector3 pa = At(-2f, 0f), pb = At(2f, 0f), empty = At(0f, 3f);

		StandIn.Engine.SetTouches(Finger(0, pa, TouchPhase.Began));
		StandIn.Engine.Step();
		// A touch counts as mouse button 0.
		Assert.True(InputMT.GetMouseButton(0));
		// A second finger on empty space does not take over.
		StandIn.Engine.SetTouches(Finger(0, pa, TouchPhase.Stationary), Finger(1, empty, TouchPhase.Began));
		StandIn.Engine.Step();
		// The second A Drag comes from the frame with the second finger on empty space, which does
		// not take the pointer.
		Assert.Equal(new[] { "A Enter", "A Down", "A Drag", "A Drag" }, got);

		// One over B does: A is let go without a click, then B is pressed and clicked by that finger.
		got.Clear();
		StandIn.Engine.SetTouches(Finger(0, pa, TouchPhase.Stationary), Finger(1, pb, TouchPhase.Began));
		StandIn.Engine.Step(2);
		StandIn.Engine.SetTouches(Finger(0, pa, TouchPhase.Stationary), Finger(1, pb, TouchPhase.Ended));
		StandIn.Engine.Step();
		// When the new finger takes over, A gets Up without UpAsButton; the click then belongs to
		// finger 1 on B.
		Assert.Equal(new[] { "A Up", "A Exit", "B Enter", "B Down", "B Drag", "B UpAsButton", "B Up" }, got);
		Assert.False(InputMT.GetMouseButton(0));
	}

	[Fact]
	public void J18_MouseEmulatorAndLookerFollowThePressedPointer()
	{
		MakeCamera();
		var eye = new GameObject("Eye").AddComponent<Looker>();
		// With reactionRange 1 the eye moves toward the pointer by at most 1. A pointer at x 3
		// puts it at (1, 0, 0), and a pointer at (0, 0.5), within range, puts it exactly there.
		// lookLag 0 makes it follow at once, and residualTime holds it after release before it
		// returns to zero within 40 frames.
		eye.reactionRange = 1f;
		eye.lookLag = 0f;
		eye.residualTime = 0.5f;
		var input = MonoBehaviourSingleton<InputMT>.Instance;
		StandIn.Engine.Step();

		StandIn.Engine.SetMousePosition(At(3f, 0f));
		StandIn.Engine.SetMouseButton(0, true);
		StandIn.Engine.Step();
		var emulator = MonoBehaviourSingleton<MouseEmulator>.Instance;
		Assert.True(emulator.GetButtonDown(0));
		Near(new Vector2(3f, 0f), (Vector2)emulator.GetPos());
		Near(new Vector3(1f, 0f, 0f), eye.transform.localPosition);

		StandIn.Engine.SetMousePosition(At(0f, 0.5f));
		StandIn.Engine.Step();
		Near(new Vector3(0f, 0.5f, 0f), eye.transform.localPosition);

		// Released: the emulator stays, the eye keeps looking for residualTime, then goes back.
		StandIn.Engine.SetMouseButton(0, false);
		StandIn.Engine.Step();
		Assert.True(emulator.GetButtonUp(0));
		Near(new Vector2(0f, 0.5f), (Vector2)emulator.GetPos());
		Near(new Vector3(0f, 0.5f, 0f), eye.transform.localPosition);
		StandIn.Engine.Step(40);
		Near(Vector3.zero, eye.transform.localPosition);
	}

	[Fact]
	public void J18_TouchSparkleFollowsTheFingerAndGoesAfterRelease()
	{
		var main = MakeCamera();
		var fx = new GameObject("FxCamera");
		fx.transform.position = new Vector3(0f, 0f, -10f);
		var fxCam = fx.AddComponent<Camera>();
		fxCam.orthographic = true;
		fxCam.orthographicSize = 2f;
		var sparkle = new GameObject("Sparkle");
		sparkle.SetActive(false);
		fx.AddComponent<TouchEffect>().effectTouch = sparkle;
		var input = MonoBehaviourSingleton<InputMT>.Instance;
		StandIn.Engine.Step();

		StandIn.Engine.SetTouches(Finger(0, At(1f, 2f), TouchPhase.Began));
		StandIn.Engine.Step();
		Assert.Equal(1, fx.transform.childCount);
		Transform copy = fx.transform.GetChild(0);
		Assert.True(copy.gameObject.activeSelf);
		// TouchEffect puts an active copy of the sparkle under the fx camera at the finger's world
		// x and y with z 5. It changes that camera from size 2 to size 5 and depth 10, and the
		// main camera is left without the TransparentFX layer.
		Near(new Vector3(1f, 2f, 5f), copy.position);
		Assert.Equal(5f, fxCam.orthographicSize);
		Assert.Equal(10f, fxCam.depth);
		Assert.Equal(0, main.cullingMask & (1 << LayerMask.NameToLayer("TransparentFX")));

		StandIn.Engine.SetTouches(Finger(0, At(-1f, 0f), TouchPhase.Moved));
		StandIn.Engine.Step();
		Near(new Vector3(-1f, 0f, 5f), copy.position);

		StandIn.Engine.SetTouches(Finger(0, At(-1f, 0f), TouchPhase.Ended));
		StandIn.Engine.Step(20);
		// The copy lasts more than 20 frames after release and is destroyed by 40.
		Assert.True(copy);
		StandIn.Engine.Step(20);
		Assert.False(copy);
		Assert.Equal(0, fx.transform.childCount);
	}

	[Fact]
	public void J18_TVPartsAreRemovedOffTVAndKeptOnTV()
	{
		// Each platform gets its own Root. On Android, CleanTVComponents removes the menu, button
		// and reaction components and the toggle's object; on tvOS they all stay; MTRecorder stays
		// on both.
		foreach (var platform in new[] { RuntimePlatform.Android, RuntimePlatform.tvOS })
		{
			StandIn.Device.Platform = platform;
			var root = new GameObject("Root");
			root.AddComponent<CleanTVComponents>();
			var menu = Box("Menu", 0f, 0f, root);
			menu.AddComponent<InputMTMenu>();
			var button = Box("Button", 0f, 0f, menu);
			// The button stays inactive while its components are added and wired, and it is
			// activated once the toggle has its object.
			button.SetActive(false);
			button.AddComponent<InputMTButton>();
			button.AddComponent<ButtonSelectReaction>();
			var toggle = button.AddComponent<ButtonToggleReaction>();
			toggle.objOn = toggle.objOff = Box("OnIt", 0f, 0f, button);
			button.SetActive(true);
			StandIn.Engine.Step();

			bool kept = platform == RuntimePlatform.tvOS;
			Assert.Equal(kept, (bool)menu.GetComponent<InputMTMenu>());
			Assert.Equal(kept, (bool)button.GetComponent<InputMTButton>());
			Assert.Equal(kept, (bool)button.GetComponent<ButtonSelectReaction>());
			Assert.Equal(kept, (bool)button.GetComponent<ButtonToggleReaction>());
			Assert.Equal(kept, (bool)button.transform.Find("OnIt"));
			Assert.True(button.GetComponent<MTRecorder>());
		}
	}

	static GameObject MenuButton(string name, float x, float y, GameObject menu)
	{
		var go = Box(name, x, y, menu);
		var mesh = new Mesh { vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) }, triangles = new[] { 0, 1, 2 } };
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>();
		go.AddComponent<InputMTButton>();
		return go;
	}

	static void Press(KeyCode key)
	{
		StandIn.Engine.SetKey(key, true);
		StandIn.Engine.Step();
		StandIn.Engine.SetKey(key, false);
		// Holds the key for one frame, then steps four frames with it released.
		StandIn.Engine.Step(4);
	}

	[Fact]
	public void J19_ArrowKeysMoveTheSelectionAndSubmitPressesIt()
	{
		MakeCamera();
		var root = new GameObject("Menu");
		GameObject a = MenuButton("A", -2f, 0f, root), b = MenuButton("B", 0f, 0f, root), d = MenuButton("D", 0f, -2f, root);
		var menu = root.AddComponent<InputMTMenu>();
		menu.FistItem = a;
		StandIn.Engine.Step(5);

		// The first RightArrow only selects FistItem A (Enter). The next moves right to B, Down
		// goes to D below B, and Up returns to B. Return then clicks B with Down, UpAsButton and
		// Up, and no Drag.
		Press(KeyCode.RightArrow);
		Assert.Same(a, menu.Selected);
		Press(KeyCode.RightArrow);
		Press(KeyCode.DownArrow);
		Assert.Same(d, menu.Selected);
		Press(KeyCode.UpArrow);
		Assert.Same(b, menu.Selected);
		Press(KeyCode.Return);
		Assert.Equal(new[] { "A Enter", "A NavigateRight", "A Exit", "B Enter", "B NavigateDown", "B Exit", "D Enter",
			"D NavigateUp", "D Exit", "B Enter", "B Down", "B UpAsButton", "B Up" }, got);
	}

	[Fact]
	public void J19_AMenuEmulatingTheMouseClicksTheSelectedButtonOnce()
	{
		MakeCamera();
		var root = new GameObject("Menu");
		GameObject a = MenuButton("A", -2f, 0f, root), b = MenuButton("B", 0f, 0f, root);
		// ReactToSelection makes arriving at B click it, with no key pressed.
		b.GetComponent<InputMTButton>().ReactToSelection = true;
		var menu = root.AddComponent<InputMTMenu>();
		menu.FistItem = a;
		menu.EmulateMouse = true;
		StandIn.Engine.Step(5);

		Press(KeyCode.RightArrow);
		Press(KeyCode.Return);
		// With EmulateMouse, Return on A sends a full mouse click, Drag included, unlike the plain
		// menu's Return.
		Assert.Equal(new[] { "A Enter", "A Down", "A Drag", "A UpAsButton", "A Up" }, got);
		// B reacts to being selected: one click.
		got.Clear();
		Press(KeyCode.RightArrow);
		Assert.Equal(new[] { "A NavigateRight", "A Exit", "B Enter", "B Down", "B Drag", "B UpAsButton", "B Up" }, got);
	}

	[Fact]
	public void J19_SelectionWrapsWithLoopAndFollowsHardTransitionsSkippingUnselectable()
	{
		MakeCamera();
		var root = new GameObject("Menu");
		GameObject a = MenuButton("A", -2f, 0f, root), b = MenuButton("B", 0f, 0f, root), c = MenuButton("C", 2f, 0f, root);
		b.GetComponent<InputMTButton>().Selectable = false;
		var menu = root.AddComponent<InputMTMenu>();
		menu.FistItem = a;
		menu.FirstImplicit = true;
		menu.LoopX = true;
		StandIn.Engine.Step(5);

		// FirstImplicit: the first move starts from the first item, passing over the unselectable B.
		Press(KeyCode.RightArrow);
		Assert.Same(c, menu.Selected);
		// LoopX wraps RightArrow from C, the last item, back to A.
		Press(KeyCode.RightArrow);
		Assert.Same(a, menu.Selected);
		// TransitionLeft overrides the search. The first Left wraps from A to C, and the second
		// goes to B even though B is not Selectable.
		c.GetComponent<InputMTButton>().TransitionLeft = b;
		Press(KeyCode.LeftArrow);
		Assert.Same(c, menu.Selected);
		Press(KeyCode.LeftArrow);
		Assert.Same(b, menu.Selected);
	}
}
