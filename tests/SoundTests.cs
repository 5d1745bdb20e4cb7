using System.Collections;
using System.Reflection;
using Beldero.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J20 sound groups, click and background music; J13 music on/off button.
public class SoundTests : EngineTest
{
	const BindingFlags Statics = BindingFlags.Static | BindingFlags.NonPublic;

	// The sound groups and the mixer's group index are game statics that outlive the engine reset.
	public SoundTests()
	{
		((IDictionary)typeof(AudioController).GetField("groups", Statics).GetValue(null)).Clear();
		((IDictionary)typeof(MageAudioMixer).GetField("groups", Statics).GetValue(null)).Clear();
		typeof(MageAudioMixer).GetField("mixer_controller", Statics).SetValue(null, null);
		typeof(AudioController).GetField("_listener_existed", Statics).SetValue(null, false);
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
		Assert.Equal(0.4f, source.volume, 4);
		StandIn.Engine.Step(28);
		Assert.True(sound.isPlaying);
		Assert.Same(sound, Audio.FindSound("Jump"));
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
		Assert.Equal("voice_main", voice.source.outputAudioMixerGroup.name);
		AudioController.GetGroup(Audio.GroupName_Sound).enabled = false;
		Assert.True(music.source.mute);
		Assert.False(voice.source.mute);
		music.Fade(2f, -1f);
		StandIn.Engine.Step(60);
		Assert.Equal(0.5f, music.source.volume, 2);
		Assert.True(music.isPlaying);
		StandIn.Engine.Step(61);
		Assert.False(music);
		Assert.Null(GameObject.Find("Audio:Music"));
	}

	[Fact]
	public void LosingTheListenerUnloadsSoundsNotExempted()
	{
		var cam = MakeCamera();
		cam.gameObject.AddComponent<AudioListener>();
		var keeper = new GameObject("Keeper");
		var music = AudioController.Play(Audio.GroupName_Music, keeper, Resources.Load<AudioClip>("Sounds/Music"), 1, true);
		var voice = AudioController.Play(Audio.GroupName_Voice, keeper, Resources.Load<AudioClip>("Sounds/Jump"));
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
		Object.DontDestroyOnLoad(fon);
		var music = fon.AddComponent<AudioSource>();
		music.playOnAwake = false;
		music.loop = true;
		music.clip = Resources.Load<AudioClip>("Sounds/Music");
		fon.AddComponent<RestartFonAudio>();
		fon.AddComponent<RM_StartBackgroundSound>();
		StandIn.Engine.Step(10);
		Assert.True(music.isPlaying);
		SceneManager.LoadScene(0);
		StandIn.Engine.Step(2);
		float at = music.time;
		Assert.False(music.isPlaying);
		StandIn.Engine.Step(20);
		Assert.Equal(at, music.time);
		SceneManager.LoadScene(1);
		StandIn.Engine.Step(2);
		Assert.True(music.isPlaying);
		Assert.InRange(music.time, at, at + 0.1f);
	}
}
