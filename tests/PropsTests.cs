/*
 * Checks two groups of game components in a stepped scene. DK_FF3_LoadRemoteSettings writes remote
 * defaults into PlayerPrefs and PlayMaker globals under "Total/" keys, and Total_RemoteTextControl
 * shows the entry of a remote string that matches the current language. The mini-game props
 * covered are water drops that count hits and fade dirt, splashes, firecrackers set off by tap or
 * drag with a sound, and a mover that reaches its target position and scale. Restart between runs
 * keeps PlayerPrefs, which the load-once checks depend on.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using I2.Loc;
using TMPro;
using UnityEngine;
using Xunit;

// J29 remote settings and remote text; J35 mini-game props.
public class PropsTests : EngineTest
{
	/// <summary>
	/// loadOnce marks a variable whose saved value is kept on later runs instead of being replaced
	/// by the new default.
	/// </summary>
	static DK_FF3_LoadRemoteSettings.RemoteVariable Var(string name, variableType type, string value, bool once)
	{
		return new DK_FF3_LoadRemoteSettings.RemoteVariable { RemoteVariableName = name, varType = type, defaultValue = value, loadOnce = once };
	}

	// A scene with the settings loader and a text that shows the remote string "Total/Text".
	static TextMeshPro RunRemote(string lang, string count, string text)
	{
		// Count is load-once and an int, Text is rewritten on every run, and Speed is a float
		// given with a dotted decimal.
		new GameObject("Remote").AddComponent<DK_FF3_LoadRemoteSettings>().RemoteVar = new[] {
			Var("Count", variableType.intType, count, true),
			Var("Text", variableType.stringType, text, false),
			Var("Speed", variableType.floatType, "2.5", true) };
		var label = new GameObject("Label").AddComponent<TextMeshPro>();
		label.text = "-";
		label.gameObject.AddComponent<Total_RemoteTextControl>().RemoteVariableName = "Text";
		LocalizationManager.CurrentLanguage = lang;
		// One frame lets the loader write its values and the text component pick the entry for the
		// language.
		StandIn.Engine.Step();
		return label;
	}

	[Fact]
	public void RemoteDefaultsWrittenOnceOrAlwaysAndTextShownForLanguage()
	{
		// The old saved text is replaced, since Text is not load-once.
		PlayerPrefs.SetString("Total/Text", "stale");
		var label = RunRemote("English", "3", "(en)[Hello](ru)[Privet]");
		var globals = FsmVariables.GlobalVariables;
		Assert.Equal(3, PlayerPrefs.GetInt("Total/Count"));
		Assert.Equal(3, globals.FindFsmInt("Total/Count").Value);
		Assert.Equal(2.5f, globals.FindFsmFloat("Total/Speed").Value);
		Assert.Equal("(en)[Hello](ru)[Privet]", globals.FindFsmString("Total/Text").Value);
		Assert.Equal("Hello", label.text);

		// A later run: a load-once value keeps what was saved, the other takes the new default.
		Restart();
		// Count keeps the saved 3 despite the new default 7, while the text now shows the Russian
		// entry.
		label = RunRemote("Russian", "7", "(en)[Hi](ru)[Zdravstvuj]");
		Assert.Equal(3, FsmVariables.GlobalVariables.FindFsmInt("Total/Count").Value);
		Assert.Equal("Zdravstvuj", label.text);

		Restart();
		// With no French entry, the label keeps the "-" it started with.
		Assert.Equal("-", RunRemote("French", "7", "(en)[Hi]").text);

		// A new install on a device whose locale writes decimals with a comma still reads the dotted default.
		Restart();
		PlayerPrefs.DeleteKey("Total/Speed");
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		// de-DE writes 2,5, yet "2.5" is still read as 2.5. The culture is restored in finally so
		// that later tests are not affected.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try {
			RunRemote("English", "3", "(en)[Hello]");
			Assert.Equal(2.5f, FsmVariables.GlobalVariables.FindFsmFloat("Total/Speed").Value);
		} finally {
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	[Fact]
	public void WaterHitsCountedDirtFadedAndSplashShown()
	{
		// The counter holds its count in its GameObject name and is tagged so the drops can work
		// with it.
		var counter = new GameObject("0") { tag = "counter" };
		var tap = new GameObject("Ventil").AddComponent<AudioSource>();
		var washing = new GameObject("Moet").AddComponent<AudioSource>();
		washing.enabled = false;
		var water = new GameObject("Water");
		var drops = water.AddComponent<AddKaplya>();
		drops.ventil = tap.gameObject;
		drops.MoetGO = washing.gameObject;
		drops.counter = counter;
		var plate = new GameObject("Plate");
		plate.AddComponent<BoxCollider>();
		var dirt = Child(Child(Child(plate, "a"), "b"), "Dirt").AddComponent<SpriteRenderer>();
		dirt.material = new Material(Shader.Find("Sprites/Default"));
		var plane = new GameObject("Plane");
		plane.AddComponent<BoxCollider>();
		var ball = new GameObject("Ball");
		ball.AddComponent<SphereCollider>();
		var splash = new GameObject("Splash");
		splash.AddComponent<Brizgi>();
		var drop = Child(splash, "Drop");
		drop.SetActive(false);
		StandIn.Engine.Step();

		// In each frame one drop hits the plate and one hits the plane, yet the count ends at 65,
		// so the plane hits are not counted.
		for (int i = 0; i < 65; i++)
		{
			water.SendMessage("OnParticleCollision", plate);
			water.SendMessage("OnParticleCollision", plane);
			StandIn.Engine.Step();
		}
		Assert.Equal("65", counter.name);
		// The dirt alpha follows the count as 1 − count/130: at 65 it is 0.5, and at a count of 1
		// it is 1 − 1/130.
		Assert.Equal(0.5f, dirt.material.color.a, 4);
		// At this frame washing is on and the tap is off. One frame later both are back as they
		// were.
		Assert.True(washing.enabled && !tap.enabled);
		StandIn.Engine.Step();
		Assert.True(!washing.enabled && tap.enabled);

		counter.name = "-1";
		water.SendMessage("OnParticleCollision", plate);
		StandIn.Engine.Step();
		Assert.Equal("1", counter.name);
		Assert.Equal(1f - 1f / 130f, dirt.material.color.a, 4);

		// A splash hitting the sphere leaves the drop hidden, but hitting the plate shows it.
		splash.SendMessage("OnParticleCollision", ball);
		Assert.False(drop.activeSelf);
		splash.SendMessage("OnParticleCollision", plate);
		Assert.True(drop.activeSelf);
	}

	static int Playing(string clip)
	{
		int n = 0;
		// Counts playing sources for a clip among the camera's children, which is where the sounds
		// are placed, named "Audio:" plus the clip name.
		foreach (Transform t in Camera.main.transform)
			if (t.name == "Audio:" + clip && t.GetComponent<AudioSource>().isPlaying) n++;
		return n;
	}

	static GameObject Firecracker(string name, float x)
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, 0f, 0f);
		go.AddComponent<BoxCollider>();
		// The animator starts disabled, so being enabled later shows the firecracker went off.
		go.AddComponent<Animator>().enabled = false;
		go.AddComponent<PlayMakerFSM>();
		var f = go.AddComponent<RZ_FirecrackerExploser>();
		f.soundName = "Jump";
		f.volume = 0.5f;
		return go;
	}

	static void Pointer(GameObject at, bool down)
	{
		// Moves the pointer to the object's screen position, sets the left button, and steps a
		// frame so input is read.
		StandIn.Engine.SetMousePosition(Camera.main.WorldToScreenPoint(at.transform.position));
		StandIn.Engine.SetMouseButton(0, down);
		StandIn.Engine.Step();
	}

	[Fact]
	public void FirecrackerGoesOffOncePerTapOrDragWithItsSound()
	{
		MakeCamera();
		AppState.Run();
		StandIn.Engine.Step(8);
		var a = Firecracker("A", -2f);
		var b = Firecracker("B", 2f);
		var empty = new GameObject("Empty");
		empty.AddComponent<BoxCollider>();
		StandIn.Engine.Step();

		// Going off enables the animator, sets the FSM float yspd to 400, removes the collider and
		// starts the Jump sound once.
		Tap(a);
		Assert.True(a.GetComponent<Animator>().enabled);
		Assert.Equal(400f, a.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmFloat("yspd").Value);
		Assert.Null(a.GetComponent<Collider>());
		Assert.Equal(1, Playing("Jump"));
		// With A's collider gone, pressing on it again starts no second sound.
		Pointer(a, true);
		Pointer(a, false);
		Assert.Equal(1, Playing("Jump"));

		// Pressed on empty ground, then dragged over B.
		Pointer(empty, true);
		Assert.False(b.GetComponent<Animator>().enabled);
		// A press that began on empty ground and then passed over B still sets B off.
		Pointer(b, true);
		Assert.True(b.GetComponent<Animator>().enabled);
		Assert.Equal(2, Playing("Jump"));
	}

	[Fact]
	public void MoverArrivesWithItsScaleAndSendsEventTimerCounts()
	{
		var go = new GameObject("Mover");
		go.AddComponent<TimerSinceStart>();
		var mover = go.AddComponent<RM_MoveToBySpeed>();
		mover.destinationPosition = new Vector3(10f, 0f, 0f);
		mover.speed = 5f;
		mover.destiantionScale = new Vector3(3f, 3f, 3f);
		mover.finishEvent = "ARRIVED";
		StandIn.Engine.Step(60);
		// At speed 5 toward x = 10, 60 frames (1 s) reach x = 5. The scale, going from 1 to 3, is
		// halfway at 2.
		Assert.Equal(5f, go.transform.position.x, 3);
		Assert.Equal(2f, go.transform.lossyScale.y, 3);
		Assert.Equal(1f, TimerSinceStart.time, 3);
		Assert.False(Logged("PlayMaker event ARRIVED"));
		// A further 61 frames (about 2.02 s in all) reach the target exactly. The component then
		// sends ARRIVED and removes itself.
		StandIn.Engine.Step(61);
		Assert.Equal(new Vector3(10f, 0f, 0f), go.transform.position);
		Assert.Equal(new Vector3(3f, 3f, 3f), go.transform.lossyScale);
		Assert.True(Logged("PlayMaker event ARRIVED"));
		Assert.Null(go.GetComponent<RM_MoveToBySpeed>());
		// TimerSinceStart also saves first-start data: a flag of 1 and the day of the month.
		Assert.Equal(1, PlayerPrefs.GetInt("firstStart"));
		Assert.Equal(System.DateTime.Today.Day, PlayerPrefs.GetInt("dayOfFirstStart"));
	}
}
