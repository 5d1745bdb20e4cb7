/*
 * Tests the game's sound layer in a stepped engine. Audio and AudioController play clips as
 * "Audio:" children of the camera in mixer groups, scale them by group settings, fade them and
 * remove them when they finish. MgAudioHelper plays clicks and one-shots. Background music pauses
 * off its scene and resumes, and AudioModeButton toggles music, its texture and the saved "Music"
 * preference. Sound statics survive engine resets and are cleared through reflection.
 */
using System.Collections;
using System.Reflection;
using Beldero.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J20 sound groups, click and background music; J13 music on/off button.
public class SoundTests : EngineTest
{
	/// <summary>
	/// The sound classes keep their state in private static fields, so these flags are needed to
	/// reach them.
	/// </summary>
	const BindingFlags Statics = BindingFlags.Static | BindingFlags.NonPublic;

	// The sound groups, the mixer's group index, the lost-listener flag and the click source are game statics that
	// outlive the engine reset (the test base's Restart calls this).
	internal static void ClearSoundStatics()
	{
		((IDictionary)typeof(AudioController).GetField("groups", Statics).GetValue(null)).Clear();
		((IDictionary)typeof(MageAudioMixer).GetField("groups", Statics).GetValue(null)).Clear();
		// Clearing the mixer controller and the listener flag makes the next test build them
		// afresh.
		typeof(MageAudioMixer).GetField("mixer_controller", Statics).SetValue(null, null);
		typeof(AudioController).GetField("_listener_existed", Statics).SetValue(null, false);
		MgAudioHelper.ResetAudioClick();
	}

	[Fact]
	public void SoundPlaysInItsGroupAndIsRemovedWhenDone()
	{
		var cam = MakeCamera();
		Audio.SoundVolume = 0.5f;
		var sound = Audio.PlaySound("Jump", 0.8f);
		var source = sound.source;
		Assert.Equal("sfx", source.outputAudioMixerGroup.name);
		Assert.Same(cam.transform, source.transform.parent);
		// The sound volume of 0.5 times the play volume of 0.8 gives 0.4 on the source.
		Assert.Equal(0.4f, source.volume, 4);
		StandIn.Engine.Step(28);
		Assert.True(sound.isPlaying);
		Assert.Same(sound, Audio.FindSound("Jump"));
		// Four frames after the 28th the sound has finished and been destroyed. Unity's bool
		// conversion of a destroyed object is false, and the group count drops to 0.
		StandIn.Engine.Step(4);
		Assert.False(sound);
		Assert.Null(GameObject.Find("Audio:Jump"));
		Assert.Equal(0, AudioController.SoundsCount);
	}

	[Fact]
	public void MixerSettingsMutedGroupsAndFades()
	{
		MakeCamera();
		var music = Audio.PlaySound("Music", loop: true);
		var voice = Audio.PlaySound("Jump", group_name: Audio.GroupName_Voice);
		Assert.Equal("music", music.source.outputAudioMixerGroup.name);
		// Disabling the sound group mutes the music but not the voice, since the voice plays in
		// its own group.
		AudioController.GetGroup(Audio.GroupName_Sound).enabled = false;
		Assert.True(music.source.mute);
		Assert.False(voice.source.mute);
		music.Fade(2f, -1f);
		StandIn.Engine.Step(60);
		// A fade of 2 s from full volume reaches 0.5 after 1 s (60 frames) while still playing,
		// and the sound is destroyed once the fade has run out.
		Assert.Equal(0.5f, music.source.volume, 2);
		Assert.True(music.isPlaying);
		StandIn.Engine.Step(61);
		Assert.False(music);
		Assert.Null(GameObject.Find("Audio:Music"));
	}

	[Fact]
	public void ClickAndOneShotSounds()
	{
		MgAudioHelper.Click(0.7f);
		var click = GameObject.Find("_auto_AudioClick").GetComponent<AudioSource>();
		Assert.Equal("SingleClick", click.clip.name);
		Assert.True(click.isPlaying);
		Assert.Equal(0.7f, click.volume);
		// The click source is created on first use as _auto_AudioClick. It plays at the given
		// volume and has stopped 13 frames later.
		StandIn.Engine.Step(13);
		Assert.False(click.isPlaying);
		MakeCamera();
		var shot = MgAudioHelper.Play(Resources.Load<AudioClip>("Sounds/Jump"), speed: 2f);
		// At double speed the one-shot has stopped by frame 26, but its object is removed only two
		// frames later.
		StandIn.Engine.Step(26);
		Assert.False(shot.isPlaying);
		Assert.True(shot);
		StandIn.Engine.Step(2);
		Assert.False(shot);
	}

	[Fact]
	public void LosingTheListenerUnloadsSoundsNotExempted()
	{
		var cam = MakeCamera();
		cam.gameObject.AddComponent<AudioListener>();
		var keeper = new GameObject("Keeper");
		var music = AudioController.Play(Audio.GroupName_Music, keeper, Resources.Load<AudioClip>("Sounds/Music"), 1, true);
		var voice = AudioController.Play(Audio.GroupName_Voice, keeper, Resources.Load<AudioClip>("Sounds/Jump"));
		// Setting unloadFade to −1 exempts the music from unloading when the listener is lost,
		// while the voice is unloaded and its source removed from Keeper.
		music.unloadFade = -1;
		StandIn.Engine.Step();
		Object.Destroy(cam.gameObject);
		StandIn.Engine.Step(3);
		Assert.True(music.isPlaying);
		Assert.False(voice);
		Assert.Single(keeper.GetComponents<AudioSource>());
	}

	[Fact]
	public void BackgroundMusicPausesOffItsSceneAndResumes()
	{
		StandIn.Engine.AddScene("Menu", () => MakeCamera());
		StandIn.Engine.AddScene("Game", () => MakeCamera());
		SceneManager.LoadScene(1);
		StandIn.Engine.Step();
		var fon = new GameObject("Fon");
		// The music object survives scene loads, so the same source is seen in both scenes.
		Object.DontDestroyOnLoad(fon);
		var music = fon.AddComponent<AudioSource>();
		music.playOnAwake = false;
		music.loop = true;
		music.clip = Resources.Load<AudioClip>("Sounds/Music");
		fon.AddComponent<RestartFonAudio>();
		fon.AddComponent<RM_StartBackgroundSound>();
		StandIn.Engine.Step(10);
		Assert.True(music.isPlaying);
		// Off its starting scene the music pauses, and its time stays frozen for 20 frames.
		SceneManager.LoadScene(0);
		StandIn.Engine.Step(2);
		float at = music.time;
		Assert.False(music.isPlaying);
		StandIn.Engine.Step(20);
		Assert.Equal(at, music.time);
		SceneManager.LoadScene(1);
		StandIn.Engine.Step(2);
		Assert.True(music.isPlaying);
		// Back on its scene it resumes from where it paused, within 0.1 s.
		Assert.InRange(music.time, at, at + 0.1f);
	}

	static (GameObject, Renderer) MusicButton(Texture2D on, Texture2D off)
	{
		// isFirstRun is a static that outlives Restart, so it is set back to true. The touch state
		// is reset so earlier taps do not block this button.
		typeof(AudioModeButton).GetField("isFirstRun", Statics).SetValue(null, true);
		ButtonWidget.ResetTouchInProcess();
		MakeCamera();
		AppState.Run();
		var go = new GameObject("MusicButton");
		go.AddComponent<BoxCollider>();
		var r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
		var button = go.AddComponent<AudioModeButton>();
		(button.on, button.off, button.uriAudioObject) = (on, off, "Audio/BackgroundMusic");
		StandIn.Engine.Step();
		return (go, r);
	}

	[Fact]
	public void MusicButtonTogglesTheMusicItsTextureAndTheSavedChoice()
	{
		Texture2D on = new Texture2D(1, 1), off = new Texture2D(1, 1);
		var (button, r) = MusicButton(on, off);
		var music = GameObject.Find("_fvtAuto_BackgroundMusic").GetComponent<AudioSource>();
		Assert.Same(on, r.material.mainTexture);
		Assert.False(music.isPlaying);
		StandIn.Engine.Step(30);
		Assert.True(music.isPlaying);
		Tap(button);
		StandIn.Engine.Step(30);
		float at = music.time;
		Assert.False(music.isPlaying);
		Assert.Same(off, r.material.mainTexture);
		// Turning the music off saves 0 under "Music", and the non-default fallbacks show that the
		// saved value is what is read.
		Assert.Equal(0, PlayerPrefs.GetInt("Music", 1));
		Tap(button);
		StandIn.Engine.Step(30);
		Assert.True(music.isPlaying);
		Assert.True(music.time > at);
		Assert.Same(on, r.material.mainTexture);
		Assert.Equal(1, PlayerPrefs.GetInt("Music", 0));
		Tap(button);
		StandIn.Engine.Step(30);
		music.time = 0.5f;
		// With pauseTimeWait at −1, the music played again starts near the beginning, not from
		// 0.5.
		button.GetComponent<AudioModeButton>().pauseTimeWait = -1f;
		Tap(button);
		StandIn.Engine.Step(30);
		Assert.InRange(music.time, 0.01f, 0.2f);
		Tap(button);
		StandIn.Engine.Step(30);
		// After a restart the saved choice of off is restored: the off texture is shown and the
		// music does not start.
		Restart();
		(button, r) = MusicButton(on, off);
		StandIn.Engine.Step(60);
		Assert.Same(off, r.material.mainTexture);
		Assert.False(GameObject.Find("_fvtAuto_BackgroundMusic").GetComponent<AudioSource>().isPlaying);
	}
}
