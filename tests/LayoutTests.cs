/*
 * Tests for UI layout components, each of which sets a screen resolution, builds a camera with
 * MakeCamera, creates objects, steps a few frames and then checks positions and scales. The
 * components covered are a camera component that rescales the UI container, anchor widgets pinned
 * to screen edges or placed beside a neighbour with per-aspect offsets and scales, and a resizer
 * that corrects only the aspects it lists. Tests that try two resolutions call Restart before each
 * pass and fetch AppState.instance again afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J10: the UI container follows the camera size, widgets are pinned to screen edges or beside another widget.
public class LayoutTests : EngineTest
{
	/// <summary>
	/// Builds a GameObject whose only geometry is a two-vertex mesh at opposite corners, giving it
	/// w by h bounds centred on its origin. The mesh filter and renderer are added before T, so
	/// they already exist when T's Awake runs.
	/// </summary>
	static T Widget<T>(string name, float w, float h) where T : Component
	{
		var go = new GameObject(name);
		var mesh = new Mesh();
		// No triangles are needed here, because the two corner vertices alone set the mesh bounds.
		mesh.vertices = new[] { new Vector3(-w / 2, -h / 2, 0f), new Vector3(w / 2, h / 2, 0f) };
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Only x and y of the world position are compared, within 1e-3, and z is ignored. On failure
	/// the message gives the object's name and its actual position.
	/// </summary>
	static void AssertAt(float x, float y, Component c)
	{
		Vector3 p = c.transform.position;
		Assert.True(Mathf.Abs(p.x - x) < 1e-3f && Mathf.Abs(p.y - y) < 1e-3f, c.name + " at " + p + ", expected " + x + ", " + y);
	}

	[Fact]
	public void ContainerRescalesWithCameraSize()
	{
		Screen.SetResolution(1280, 1024, false);
		var cam = MakeCamera();
		cam.gameObject.AddComponent<CameraSizeToUIView>();
		// At 1280x1024 the test expects 819.2, which is 1024 × 0.8.
		Assert.Equal(819.2f, cam.orthographicSize, 3);
		var container = AppState.instance.uiContainer.transform;
		// Two frames pass before the container is checked, so that it has followed the camera.
		StandIn.Engine.Step(2);
		Assert.Equal(1f, container.localScale.x, 4);
		Assert.Equal(51.2f, container.localPosition.y, 3);

		cam.orthographicSize = 409.6f;
		StandIn.Engine.Step();
		// Halving the orthographic size from 819.2 to 409.6 halves the scale from 1 to 0.5, and
		// the y offset goes from 51.2 to 25.6. The z stays at 10.
		Assert.Equal(0.5f, container.localScale.y, 4);
		Assert.Equal(25.6f, container.localPosition.y, 3);
		Assert.Equal(10f, container.localPosition.z, 4);

		// Wider than 1.79: the height is kept and the container grows with the width.
		Restart();
		Screen.SetResolution(2048, 1024, false);
		MakeCamera().orthographicSize = 768f;
		container = AppState.instance.uiContainer.transform;
		StandIn.Engine.Step(2);
		// 2048 / 1024 gives an aspect of 2, so the expected x scale is 2 / 1.79 ≈ 1.117, and the
		// vertical offset is 0.
		Assert.Equal(2f / 1.79f, container.localScale.x, 4);
		Assert.Equal(0f, container.localPosition.y, 4);
	}

	[Fact]
	public void AnchorsPinWidgetsToEdgesAndNeighboursOnTwoAspects()
	{
		// Gives the sign of x and y for each edge anchor. The expected centre of a 1 by 2 widget
		// is sign × (halfWidth − 0.5) across and sign × 4 up or down, which places it flush with
		// the screen edge when the half-height is 5. For example, at 1024x768 halfWidth is 6.667,
		// so TopLeft is expected at (−6.167, 4).
		var edges = new Dictionary<AnchorWidget.AnchorType, Vector2> {
			{ AnchorWidget.AnchorType.TopLeft, new Vector2(-1, 1) }, { AnchorWidget.AnchorType.TopMidle, new Vector2(0, 1) },
			{ AnchorWidget.AnchorType.TopRight, new Vector2(1, 1) }, { AnchorWidget.AnchorType.BottomLeft, new Vector2(-1, -1) },
			{ AnchorWidget.AnchorType.BottomMidle, new Vector2(0, -1) }, { AnchorWidget.AnchorType.BottomRight, new Vector2(1, -1) },
			{ AnchorWidget.AnchorType.Center, new Vector2(0, 0) }, { AnchorWidget.AnchorType.LeftMidle, new Vector2(-1, 0) },
			{ AnchorWidget.AnchorType.RightMidle, new Vector2(1, 0) } };
		// The centre widget is 2 by 2 with a scale of 2, so it covers 4 by 4. A 1 by 2 neighbour
		// therefore sits 2 + 0.5 = 2.5 away horizontally or 2 + 1 = 3 away vertically. The signs
		// are those the test keys to each anchor name.
		var beside = new Dictionary<AnchorWidget.AnchorType, Vector2> {
			{ AnchorWidget.AnchorType.RelativeLeft, new Vector2(2.5f, 0) }, { AnchorWidget.AnchorType.RelativeRight, new Vector2(-2.5f, 0) },
			{ AnchorWidget.AnchorType.RelativeBottom, new Vector2(0, -3) }, { AnchorWidget.AnchorType.RelativeTop, new Vector2(0, 3) } };
		foreach (var size in new[] { new Vector2(1024, 768), new Vector2(1280, 720) }) {
			Restart();
			Screen.SetResolution((int)size.x, (int)size.y, false);
			MakeCamera();
			// halfWidth is 5 × width / height. On 1280x720 the centre's 16:9 offset of Vector3.up
			// lifts it and its neighbours by 1. No offset is set for the other aspect, so the
			// shift there is 0.
			float halfWidth = 5f * size.x / size.y, shift = size.x == 1280 ? 1f : 0f;
			var placed = new List<AnchorWidget>();
			// The neighbours come first, so each of them resizes the centre widget before it resizes itself.
			foreach (var kind in beside.Keys) {
				var w = Widget<AnchorWidget>(kind.ToString(), 1f, 2f);
				w.anchor = kind;
				placed.Add(w);
			}
			var centre = Widget<AnchorWidget>("Centre", 2f, 2f);
			centre.anchor = AnchorWidget.AnchorType.Center;
			centre.offset[MageAppAspectRatio.Aspect16by9] = Vector3.up;
			// The same scale factor of 2 is set for both aspects, so the centre is expected at
			// scale (2, 2, 1) on either resolution.
			centre.applyScaleCoef = true;
			centre.scaleCoef[MageAppAspectRatio.AspectOthers] = new Vector3(2f, 2f, 1f);
			centre.scaleCoef[MageAppAspectRatio.Aspect16by9] = new Vector3(2f, 2f, 1f);
			// The neighbours get their target only after all widgets exist and before any frame
			// runs.
			foreach (var w in placed) w.relativeWidget = centre.gameObject;
			foreach (var kind in edges.Keys) {
				var w = Widget<AnchorWidget>(kind.ToString(), 1f, 2f);
				w.anchor = kind;
				placed.Add(w);
			}
			// Three frames let the neighbours settle after the centre has been resized.
			StandIn.Engine.Step(3);

			AssertAt(0f, shift, centre);
			Assert.Equal(new Vector3(2f, 2f, 1f), centre.transform.localScale);
			foreach (var w in placed) {
				if (beside.TryGetValue(w.anchor, out var d)) AssertAt(d.x, d.y + shift, w);
				else AssertAt(edges[w.anchor].x * (halfWidth - 0.5f), edges[w.anchor].y * 4f, w);
			}
		}
	}

	/// <summary>
	/// Uses 1280x720 as the 16:9 case and 2048x1024 as a wider one. The TopLeft widget takes its
	/// right offset on 16:9 and its down offset on the wider screen.
	/// </summary>
	[Fact]
	public void AnchorWidgetRZTakesOthersOffsetOnWideScreensAndFollowsNeighbour()
	{
		foreach (var size in new[] { new Vector2(1280, 720), new Vector2(2048, 1024) }) {
			Restart();
			Screen.SetResolution((int)size.x, (int)size.y, false);
			MakeCamera();
			// The RelativeBottom widget is created before its neighbour exists, and its
			// relativeWidget is assigned later.
			var below = Widget<AnchorWidgetRZ>("Below", 1f, 2f);
			below.anchor = AnchorWidgetRZ.AnchorType.RelativeBottom;
			var top = Widget<AnchorWidgetRZ>("Top", 1f, 2f);
			top.anchor = AnchorWidgetRZ.AnchorType.TopLeft;
			top.offset[MageAppAspectRatio.Aspect16by9] = Vector3.right;
			top.offset[MageAppAspectRatio.AspectOthers] = Vector3.down;
			var neighbour = Widget<AnchorWidget>("Neighbour", 1f, 2f);
			neighbour.anchor = AnchorWidget.AnchorType.TopRight;
			below.relativeWidget = neighbour.gameObject;
			// A neighbour with a renderer but no AnchorWidget is still placed beside.
			var plain = Widget<Transform>("Plain", 1f, 2f);
			plain.position = new Vector3(1f, 1f, 0f);
			var above = Widget<AnchorWidgetRZ>("Above", 1f, 2f);
			above.anchor = AnchorWidgetRZ.AnchorType.RelativeTop;
			var under = Widget<AnchorWidget>("Under", 1f, 2f);
			under.anchor = AnchorWidget.AnchorType.RelativeBottom;
			above.relativeWidget = under.relativeWidget = plain.gameObject;
			StandIn.Engine.Step(3);

			// Plain is centred at (1, 1) with a height of 2. A 1 by 2 widget above it is therefore
			// centred at y 1 + 1 + 1 = 3, and one below it at y 1 − 2 = −1.
			AssertAt(1f, 3f, above);
			AssertAt(1f, -1f, under);
			// The x of a 1-wide widget's centre at the left edge; at 1280x720 this is −5 × 1.778 +
			// 0.5 ≈ −8.389.
			float left = -5f * size.x / size.y + 0.5f;
			// Below follows the TopRight neighbour, so it is mirrored at −left, and its y is 4 − 2
			// = 2.
			AssertAt(-left, 2f, below);
			if (size.x == 1280)
				AssertAt(left + 1f, 4f, top);
			else
				AssertAt(left, 3f, top);
		}
	}

	/// <summary>
	/// At 1280x1024 (5:4), only the resizer that lists Aspect5by4 changes its object, and the one
	/// that lists only 16:9 leaves its object as it was.
	/// </summary>
	[Fact]
	public void ResizerCorrectsListedAspectsOnly()
	{
		Screen.SetResolution(1280, 1024, false);
		MakeCamera();
		var listed = new GameObject("Listed");
		var other = new GameObject("Other");
		foreach (var go in new[] { listed, other }) {
			// Each object is inactive while the component is added and its aspect lists are
			// filled, so the resizer first runs at SetActive(true) with those lists already set.
			go.SetActive(false);
			go.transform.localPosition = new Vector3(0f, 10f, 0f);
			var r = go.AddComponent<MgResizerX>();
			var aspects = new[] { go == listed ? MageAppAspectRatio.Aspect5by4 : MageAppAspectRatio.Aspect16by9 };
			r.aspectPosCorrect = aspects;
			r.aspectScaleCorrect = aspects;
			go.SetActive(true);
		}
		// These checks come straight after activation with no frame step, so the correction
		// happens during activation. The y goes from 10 to 10 + 51.2 = 61.2, and the x scale
		// becomes 1.25 / 1.5 ≈ 0.833.
		Assert.Equal(61.2f, listed.transform.localPosition.y, 3);
		Assert.Equal(1.25f / 1.5f, listed.transform.localScale.x, 4);
		Assert.Equal(1f, listed.transform.localScale.y, 4);
		Assert.Equal(new Vector3(0f, 10f, 0f), other.transform.localPosition);
		Assert.Equal(Vector3.one, other.transform.localScale);
	}
}
