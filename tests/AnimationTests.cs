/*
 * Checks the animation helpers and the frame capture against the engine: each test builds objects,
 * adds the components under test, advances the engine a set number of frames with
 * StandIn.Engine.Step and checks materials, playing state, animator states, scenes or written
 * files. Most frame counts come in pairs, one just before a change is due and one just after, so a
 * change in timing fails one of the bounds.
 */
using System.IO;
using System.Linq;
using Beldero.Anim;
using Beldero.Utils;
using MileNor.Anim;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J21 animation helpers, J22 frame capture.
public class AnimationTests : EngineTest
{
	[Fact]
	public void AlphaControllerSetsTheMaterialAlphaWhenItChanges()
	{
		var go = new GameObject("Ghost");
		var r = go.AddComponent<MeshRenderer>();
		// The controller must write alpha into the renderer's own material, so this shared one
		// stays at alpha 1, as the second assert checks.
		var shared = new Material(Shader.Find("Sprites/Default")) { color = new Color(1f, 0.5f, 0.25f, 1f) };
		r.sharedMaterial = shared;
		var alpha = go.AddComponent<AlphaController>();
		alpha.alpha = 0.3f;
		StandIn.Engine.Step();
		Assert.Equal(new Color(1f, 0.5f, 0.25f, 0.3f), r.material.color);
		Assert.Equal(1f, shared.color.a);
		r.material.color = Color.red;
		alpha.alpha = 0.6f;
		StandIn.Engine.Step();
		Assert.Equal(new Color(1f, 0f, 0f, 0.6f), r.material.color);
		// The colour changes but alpha does not, so the controller leaves blue in place: it acts
		// only when alpha itself changes.
		r.material.color = Color.blue;
		StandIn.Engine.Step();
		Assert.Equal(Color.blue, r.material.color);
	}

	[Fact]
	public void PlayWithSoundBySpeedOrByDuration()
	{
		MakeCamera();
		var hero = new GameObject("Hero");
		hero.AddComponent<Animation>();
		// By speed: 0.5 slows the clip, the sound's pitch follows it, and the clip ends between
		// frame 58 and 62.
		var anim = Anim.PlayWithSound(out var sound, hero, "Jump", 0.5f);
		Assert.Equal((0.5f, 0.5f), (anim.speed, sound.pitch));
		StandIn.Engine.Step(58);
		Assert.True(anim.isPlaying && sound.isPlaying);
		StandIn.Engine.Step(4);
		Assert.False(anim.isPlaying || sound.isPlaying);
		// By duration: asking for 0.25 s gives speed 2, four times the first, so the end moves to
		// between frame 13 and 16, a quarter of 58 to 62.
		anim = Anim.PlayWithSound(out sound, hero, "Jump", 0.25f, true);
		Assert.Equal((2f, 2f), (anim.speed, sound.pitch));
		StandIn.Engine.Step(13);
		Assert.True(anim.isPlaying && sound.isPlaying);
		StandIn.Engine.Step(3);
		Assert.False(anim.isPlaying || sound.isPlaying);
		var logo = new GameObject("Logo");
		var animator = logo.AddComponent<Animator>();
		animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Anim/WowLogo");
		// An Animator state is played for 0.5 s and is then left for the End state.
		anim = Anim.PlayWithSound(logo, "Start", 0.5f, true);
		StandIn.Engine.Step(28);
		Assert.True(anim.isPlaying);
		StandIn.Engine.Step(3);
		Assert.False(anim.isPlaying);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("End"));
	}

	[Fact]
	public void AnimatorStateTimeAndWrapModeAsAsked()
	{
		var logo = new GameObject("Logo");
		var animator = logo.AddComponent<Animator>();
		animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Anim/WowLogo");
		// The Start state's clip named as the state, as a clip dropped into a controller is.
		animator.runtimeAnimatorController.states.First(st => st.name == "Start").clip.name = "Start";
		// Idle is the current state: the time is set on the state asked for.
		Anim.SetAnimTime(logo, "Start", 0.5f);
		var info = animator.GetCurrentAnimatorStateInfo(0);
		Assert.True(info.IsName("Start"));
		Assert.Equal(0.5f, info.normalizedTime, 4);
		// Played looping, the one-second state is still on after 70 frames.
		Anim.PlayWithSound(logo, "Start", 1f, false, WrapMode.Loop);
		StandIn.Engine.Step(70);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Start"));
	}

	[Fact]
	public void TextureFramesSwapByIndexAndByAnimationEvent()
	{
		var orig = new Texture2D(1, 1);
		var frames = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1) };
		var hero = new GameObject("Hero");
		hero.AddComponent<Animation>();
		hero.AddComponent<BnAnimEventDecorator>();
		var face = new GameObject("Face");
		face.transform.parent = hero.transform;
		face.AddComponent<MeshFilter>();
		var r = face.AddComponent<MeshRenderer>();
		r.sharedMaterial = new Material(Shader.Find("Unlit/Texture")) { mainTexture = orig };
		var swap = face.AddComponent<BnAnimReplaceTextures>();
		swap.textures = frames;
		swap.activeTextureIndex = 0;
		StandIn.Engine.Step();
		Assert.Same(frames[0], r.material.mainTexture);
		// An index past the end of textures brings back the material's own texture.
		swap.activeTextureIndex = 5;
		StandIn.Engine.Step();
		Assert.Same(orig, r.material.mainTexture);
		// Blink changes the index through an animation event while the swap sits on a child; the
		// second frame shows between step 14 and 16 and the index stays at 1.
		Anim.PlayWithSound(hero, "Blink");
		StandIn.Engine.Step(14);
		Assert.Same(orig, r.material.mainTexture);
		StandIn.Engine.Step(2);
		Assert.Same(frames[1], r.material.mainTexture);
		Assert.Equal(1f, swap.activeTextureIndex);
	}

	[Fact]
	public void TextureFramesShowAHiddenRendererOnlyWhileAFrameIsSet()
	{
		var face = new GameObject("Face");
		face.AddComponent<MeshFilter>();
		var r = face.AddComponent<MeshRenderer>();
		r.sharedMaterial = new Material(Shader.Find("Unlit/Texture")) { mainTexture = new Texture2D(1, 1) };
		// Hidden at first: setting a frame shows the renderer, and -1 hides it again.
		r.enabled = false;
		var swap = Added<BnAnimReplaceTextures>(face, s => { s.textures = new Texture[] { new Texture2D(1, 1) }; s.activeTextureIndex = 0; });
		StandIn.Engine.Step();
		Assert.True(r.enabled);
		swap.activeTextureIndex = -1;
		StandIn.Engine.Step();
		Assert.False(r.enabled);
	}

	[Fact]
	public void WowLogoShowsAfterASecondAndATapEndsItIntoTheMainScene()
	{
		StandIn.Engine.AddScene("Logo", () => {
			MakeCamera();
			var logo = new GameObject("WowLogo");
			logo.AddComponent<BoxCollider>();
			logo.AddComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Anim/WowLogo");
			var sound = logo.AddComponent<AudioSource>();
			sound.playOnAwake = false;
			sound.clip = Resources.Load<AudioClip>("Sounds/WowLogo");
			new GameObject("Art").AddComponent<MeshRenderer>().transform.parent = logo.transform;
			logo.AddComponent<WowLogoController>();
		});
		StandIn.Engine.AddScene("Main", () => MakeCamera());
		SceneManager.LoadScene(0);
		StandIn.Engine.Step(2);
		var go = GameObject.Find("WowLogo");
		var art = go.GetComponentInChildren<Renderer>();
		// For the first frames the art and the collider are off, so the logo can't be tapped yet.
		Assert.False(art.enabled || go.GetComponent<Collider>().enabled);
		// By frame 62 the logo shows, plays its sound and is in the Start state.
		StandIn.Engine.Step(60);
		Assert.True(art.enabled && go.GetComponent<Collider>().enabled && go.GetComponent<AudioSource>().isPlaying);
		Assert.True(go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Start"));
		// A tap cuts the sound and switches to End; the main scene, build index 1, loads between
		// 55 and 65 frames later.
		Tap(go);
		Assert.False(go.GetComponent<AudioSource>().isPlaying);
		Assert.True(go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("End"));
		StandIn.Engine.Step(55);
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		StandIn.Engine.Step(10);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void AnimToPicturesWritesEveryCapturedFrameAsANumberedPng()
	{
		var cam = MakeCamera();
		var cap = cam.gameObject.AddComponent<AnimToPictures>();
		string folder = Path.Combine(dataPath, "frames");
		cap.path = Path.Combine(folder, "pers");
		// With skip 1, five steps give three numbered pictures, starting at _000.
		cap.skip = 1;
		StandIn.Engine.Step(5);
		Assert.Equal(new[] { "pers_000.png", "pers_001.png", "pers_002.png" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
		byte[] png = File.ReadAllBytes(cap.path + "_002.png");
		// Bytes 19 and 23 are the low bytes of the width and height in the PNG header, so the
		// frame is 6 by 5 pixels.
		Assert.Equal((6, 5), (png[19], png[23]));
		// Time runs normally while capturing; with play off, no more files are written and
		// timeScale drops to 0.
		Assert.Equal(1f, Time.timeScale);
		cap.play = false;
		StandIn.Engine.Step(4);
		Assert.Equal(3, Directory.GetFiles(folder).Length);
		Assert.Equal(0f, Time.timeScale);
	}
}
