/*
 * Checks DebugGUI's log capture, its logs and main windows, the tap gesture that opens the main
 * window, FindMissingComponent run through reflection, and Clipboard. DebugGUI.logs and
 * DebugGUI.LogTag are statics, so the constructor empties them before each test. Each test builds
 * its own objects and advances frames with StandIn.Engine.Step before asserting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Beldero.Utils;
using UnityEngine;
using Xunit;

// J24 debug console: log capture, the three-tap gesture, missing scripts, clipboard.
public class DebugTests : EngineTest
{
	/// <summary>
	/// xUnit makes a new instance for each test, so clearing here keeps logs or a tag left by an
	/// earlier test out of this one's comparisons.
	/// </summary>
	public DebugTests()
	{
		DebugGUI.logs.Clear();
		DebugGUI.LogTag = null;
	}

	/// <summary>
	/// Holds button 0 down for one frame, then releases and steps framesAfter frames, so a caller
	/// can leave a gap after a tap.
	/// </summary>
	static void Click(float x, float y, int framesAfter = 1)
	{
		StandIn.Engine.SetMousePosition(new Vector3(x, y, 0));
		StandIn.Engine.SetMouseButton(0, true);
		StandIn.Engine.Step();
		StandIn.Engine.SetMouseButton(0, false);
		StandIn.Engine.Step(framesAfter);
	}

	[Fact]
	public void LogsAreCapturedWithTheirTagAndTypeButNinjaLogsAreNot()
	{
		new GameObject("Debug").AddComponent<DebugGUI>();
		Debug.Log("plain");
		DebugGUI.LogTag = "Story (intro)";
		Debug.LogWarning("tagged");
		DebugGUI.NinjaLog("hidden");
		Debug.LogError("after");
		// Each entry reads as message, type and tag; with LogTag null the tag part is empty, which
		// leaves the trailing space in "plain Log ". The NinjaLog message is missing from the
		// list, yet Logged still finds it.
		Assert.Equal(new[] { "plain Log ", "tagged Warning Story (intro)", "after Error " },
			DebugGUI.logs.Select(l => l.logString + " " + l.logType + " " + l.tag));
		Assert.True(Logged("hidden"));
		Assert.True(DebugGUI.logs.Last.Value.isError);
	}

	[Fact]
	public void LogsWindowShowsOnlyTheLogsOfItsTagFilter()
	{
		var gui = new GameObject("Debug").AddComponent<DebugGUI>();
		gui.InitWindows();
		DebugGUI.LogTag = "A";
		Debug.Log("a-log");
		DebugGUI.LogTag = "B";
		Debug.LogWarning("b-warning");
		DebugGUI.LogTag = null;
		gui.wndLogs.filterTag = "A";
		gui.wndLogs.Show();
		// Cleared before the step so that only what this frame draws is checked.
		GUILayout.StandInDrawn.Clear();
		StandIn.Engine.Step();
		Assert.Contains("a-log", GUILayout.StandInDrawn);
		Assert.DoesNotContain("b-warning", GUILayout.StandInDrawn);
	}

	[Fact]
	public void TapThereAndBackWithinASecondOpensTheMainWindow()
	{
		var gui = new GameObject("Debug").AddComponent<DebugGUI>();
		StandIn.Engine.Step();
		// The first tap is followed by 70 frames. The window stays shut after the next two taps
		// and opens on the one after, so only the last three, close together, make the gesture.
		// Taps 5 and 10 pixels off the first spots still count.
		Click(100, 100, 70);
		Click(300, 100);
		Click(105, 100);
		Assert.False(gui.wndMain.is_visible);
		Click(300, 110);
		Assert.True(gui.wndMain.is_visible);

		// Logs opens the logs window with the captured logs; Clear empties it.
		Debug.Log("captured");
		StandIn.Engine.PressGUIControl("Logs");
		StandIn.Engine.Step(2);
		Assert.True(gui.wndLogs.is_visible);
		Assert.Contains("captured", GUILayout.StandInDrawn);
		StandIn.Engine.PressGUIControl("Clear");
		StandIn.Engine.Step();
		GUILayout.StandInDrawn.Clear();
		StandIn.Engine.Step();
		Assert.DoesNotContain("captured", GUILayout.StandInDrawn);
		Assert.Empty(DebugGUI.logs);
	}

	[Fact]
	public void FindMissingComponentListsTheObjectWithAMissingScript()
	{
		Object.Instantiate(Resources.Load<GameObject>("Debug/MissingScript"));
		var finder = new GameObject("Finder").AddComponent<FindMissingComponent>();
		finder.missingComponents = new List<GameObject>();
		// What the component's context menu item runs.
		typeof(FindMissingComponent).GetMethod("FindMissingComponentInScene", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(finder, null);
		Assert.Equal(new[] { "Lost" }, finder.missingComponents.Select(g => g.name));
	}

	[Fact]
	public void ClipboardSetThenGetReturnsTheText()
	{
		Clipboard.Set("level 3");
		Assert.Equal("level 3", Clipboard.Get());
		// An empty Set with false leaves the stored text, which Get(2) still returns; Set with
		// true replaces it.
		Clipboard.Set("", false);
		Assert.Equal("level 3", Clipboard.Get(2));
		Clipboard.Set("copied", true, 2);
		Assert.Equal("copied", Clipboard.Get());
	}
}
