using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of the tests that run the engine stand-in: a fresh engine and a fresh data folder for each test.
public abstract class EngineTest : IDisposable
{
	protected readonly string dataPath;

	protected EngineTest()
	{
		dataPath = Path.Combine(Path.GetTempPath(), "standin-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("STANDIN_DATA_PATH", dataPath);
		Restart();
	}

	public void Dispose()
	{
		StandIn.Engine.Reset();
	}

	// A later run of the game: every object and engine state goes, the saved data stays.
	protected static void Restart()
	{
		StandIn.Engine.Reset();
		// The game's own statics that outlive the engine's objects.
		Messenger.eventTable.Clear();
		InputTests.ResetInputMT();
		SoundTests.ClearSoundStatics();
		typeof(MageLogoController).GetField("_isFirstRun", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
	}

	// Fields set before Awake/OnEnable, as a scene or prefab would have them.
	protected static T Added<T>(GameObject go, Action<T> set) where T : Component
	{
		go.SetActive(false);
		var c = go.AddComponent<T>();
		set?.Invoke(c);
		go.SetActive(true);
		return c;
	}

	protected static Camera MakeCamera()
	{
		var go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 0f, -10f);
		var cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 5f;
		return cam;
	}

	// A player's tap: the pointer goes down over the object's collider, then up, a frame each.
	protected static void Tap(GameObject target, int framesBetween = 1)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(target.GetComponent<Collider>().bounds.center);
		StandIn.Engine.SetMousePosition(p);
		StandIn.Engine.SetMouseButton(0, true);
		StandIn.Engine.Step(framesBetween);
		StandIn.Engine.SetMouseButton(0, false);
		StandIn.Engine.Step();
	}

	protected static bool Logged(string text)
	{
		return StandIn.Engine.Log.Exists(l => l.Contains(text));
	}
}
