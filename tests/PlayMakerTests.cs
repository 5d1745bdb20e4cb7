/*
 * Runs the game's PlayMaker actions one at a time inside a PlayMakerFSM's Fsm and checks the
 * values they store, the events they end with and what they do to the scene over stepped frames.
 * Small helpers build a host Fsm, an owner reference that names a GameObject, a Standard-shader
 * material and a renderer-carrying shape. Each test runs an action with StandInRun and then either
 * reads its outputs at once or steps the engine to watch actions that stay running.
 * LastTransition, EventsSent and StandInRunning show how each action ended. The last two tests
 * drive the help hand through its wait, clone, move, fade and repeat cycle.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// J31-J34: the game's PlayMaker actions, each run in an Fsm on a PlayMakerFSM, and the help hand.
public class PlayMakerTests : EngineTest
{
	/// <summary>
	/// With no GameObject given, a new one named "Fsm" is made, so every call without an argument
	/// yields a separate host at the origin. Passing a GameObject lets an action treat that object
	/// as its owner, which the self-destroying, renaming and moving actions below rely on.
	/// </summary>
	static Fsm Host(GameObject go = null)
	{
		return (go ?? new GameObject("Fsm")).AddComponent<PlayMakerFSM>().Fsm;
	}

	/// <summary>
	/// Builds an owner reference set to SpecifyGameObject, so an action works on the given object
	/// rather than on the Fsm's own.
	/// </summary>
	static FsmOwnerDefault Of(GameObject go)
	{
		return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = go };
	}

	static Material Mat(string name, Color color)
	{
		return new Material(Shader.Find("Standard")) { name = name, color = color };
	}

	/// <summary>
	/// The MeshRenderer gets the material as sharedMaterial, so the material-reading actions see
	/// the same Material instance the test made. A parent, when given, makes the shape a child,
	/// which RZ_SetMaterials needs because it walks a group's children.
	/// </summary>
	static GameObject Shape(string name, Material mat, GameObject parent = null)
	{
		var go = new GameObject(name);
		go.AddComponent<MeshRenderer>().sharedMaterial = mat;
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	[Fact]
	public void J31_MaterialAndColourActionsReadAndSet()
	{
		var fsm = Host();
		Material red = Mat("Red", new Color(1f, 0f, 0f, 0.25f)), blue = Mat("Blue", Color.blue);
		red.SetVector("_OutlineColor", new Vector4(0.1f, 0.2f, 0.3f, 0.4f));
		red.SetFloat("_OutlineSize", 2f);
		red.SetFloat("_TexInfluence", 0.5f);
		var box = Shape("Box", red);

		var outline = new GetOutlineShaderParameters { objs = new FsmGameObject[] { box } };
		fsm.StandInRun(outline);
		// The expected values trace back to the material above: R, G and A come from the main
		// colour (1, 0, 0.25), OutlineB and OutlineA come from the _OutlineColor vector (0.3,
		// 0.4), and size 2 and influence 0.5 come from the two floats.
		Assert.Equal(new[] { 1f, 0f, 0.25f, 0.3f, 0.4f, 2f, 0.5f }, new[] { outline.R.Value, outline.G.Value, outline.A.Value, outline.OutlineB.Value, outline.OutlineA.Value, outline.OutlineSize.Value, outline.TextureInfluence.Value });
		Assert.Equal("FINISHED", fsm.LastTransition);

		var alpha = new RZ_GetAlpha { owner = Of(box) };
		var name = new RZ_GetGOMaterialName { GameObject = Of(box) };
		var byName = new RZ_GetMaterial { materials = new FsmMaterial[] { red, blue }, Name = "Blue" };
		// Several actions passed in one run all execute before the assertions, so each one's
		// output is read independently afterwards.
		fsm.StandInRun(alpha, name, byName);
		Assert.Equal(0.25f, alpha.alpha.Value);
		Assert.Equal("Red", name.Name.Value);
		Assert.Same(blue, byName.material.Value);

		// With everyFrame set the action stays running and re-reads the colour on each engine
		// step. The green written through renderer.material shows up after one Step, and
		// StandInRunning stays true.
		var color = new RZ_GetColor { gameObject = Of(box), everyFrame = true };
		fsm.StandInRun(color);
		Assert.Equal(red.color, color.color.Value);
		box.GetComponent<Renderer>().material.color = Color.green;
		StandIn.Engine.Step();
		Assert.Equal(Color.green, color.color.Value);
		Assert.True(fsm.StandInRunning);
		// Rerunning the outline action with everyFrame makes it track the renderer: after the
		// colour turns blue and one frame passes, B reads 1.
		outline.everyFrame = true;
		fsm.StandInRun(outline);
		box.GetComponent<Renderer>().material.color = Color.blue;
		StandIn.Engine.Step();
		Assert.Equal(1f, outline.B.Value);

		// noRepeat means two runs in a row must return both materials, so the set ends with two
		// entries.
		var random = new RZ_GetRandomMaterial { materials = new FsmMaterial[] { red, blue }, noRepeat = true };
		var picked = new HashSet<Material>();
		for (int n = 0; n < 2; n++) { fsm.StandInRun(random); picked.Add(random.resultMaterial.Value); }
		Assert.Equal(2, picked.Count);

		fsm.StandInRun(new RZ_SetMaterial { GameObject = box, materials = new FsmMaterial[] { red, blue }, Name = "Blue" });
		Assert.Same(blue, box.GetComponent<Renderer>().sharedMaterial);

		var group = new GameObject("Group");
		var plain = Shape("Plain", red, group);
		var blik = Shape("Blik", Mat("BLIK1_CTRL", Color.white), group);
		// Every child renderer of the group gets the blue material except the one whose material
		// is named BLIK1_CTRL. That one keeps its material as a per-renderer copy, which carries
		// Unity's " (Instance)" suffix.
		fsm.StandInRun(new RZ_SetMaterials { GameObject = Of(group), material = blue });
		Assert.Same(blue, plain.GetComponent<Renderer>().sharedMaterial);
		Assert.Equal("BLIK1_CTRL (Instance)", blik.GetComponent<Renderer>().sharedMaterial.name);
	}

	[Fact]
	public void J32_ObjectActionsDestroyPickAndStore()
	{
		var fsm = Host();
		var parent = new GameObject("Parent");
		for (int n = 0; n < 3; n++) new GameObject("C" + n).transform.parent = parent.transform;

		// With three children, index 4 wraps round to 4 mod 3 = 1, so C1 is stored. NoChildren is
		// the event sent when the parent has none.
		var childNum = new RZ_GetChildNum { gameObject = Of(parent), childIndex = 4, NoChildren = new FsmEvent("none") };
		fsm.StandInRun(childNum);
		Assert.Equal("C1", childNum.store.Value.name);

		// With noRepeat, three runs over three children return all three names. A fourth run has
		// nothing left to pick and ends with FINISHED.
		var random = new RZ_GetRandomChild { gameObject = Of(parent), noRepeat = true };
		var picked = new HashSet<string>();
		for (int n = 0; n < 3; n++) { fsm.StandInRun(random); picked.Add(random.storeResult.Value.name); }
		Assert.Equal(3, picked.Count);
		fsm.StandInRun(random);
		Assert.Equal("FINISHED", fsm.LastTransition);

		// Waiting frames: a child added meanwhile counts, then the action finishes.
		childNum.WaitAnyFrames = true;
		fsm.StandInRun(childNum);
		new GameObject("C3").transform.parent = parent.transform;
		StandIn.Engine.Step(5);
		// The added child makes four, and 4 mod 4 = 0, so after waiting the action stores C0
		// rather than C1.
		Assert.Equal("C0", childNum.store.Value.name);
		Assert.Equal("FINISHED", fsm.LastTransition);

		// Destroying children takes effect only after a frame, so the Step is needed before the
		// child count reads 0.
		fsm.StandInRun(new RZ_DestroyAllChildrenGO { gameObject = Of(parent) });
		StandIn.Engine.Step();
		Assert.Equal(0, parent.transform.childCount);
		fsm.StandInRun(childNum);
		// With no children left, the action with a NoChildren event sends "none". The next run,
		// without that event, ends with FINISHED instead.
		Assert.Equal("none", fsm.LastTransition);
		fsm.StandInRun(new RZ_GetChildNum { gameObject = Of(parent) });
		Assert.Equal("FINISHED", fsm.LastTransition);

		GameObject a = new GameObject("A"), b = new GameObject("B"), kept = new GameObject("Kept"), late = new GameObject("Late");
		kept.transform.parent = a.transform;
		// detachChildren unparents Kept before A is destroyed, so Kept survives with a null
		// parent.
		fsm.StandInRun(new RZ_DestroyObject { gameObject = new FsmGameObject[] { a, b }, detachChildren = true });
		fsm.StandInRun(new RZ_DestroyObject { gameObject = new FsmGameObject[] { late }, delay = 0.1f });
		StandIn.Engine.Step();
		Assert.True(a == null && b == null && kept != null && late != null);
		Assert.Null(kept.transform.parent);
		// A delay of 0.1 s keeps Late alive through the first frame. Six more frames make seven at
		// 1/60 s each, about 0.117 s, and by then it is gone.
		StandIn.Engine.Step(6);
		Assert.True(late == null);

		var inner = new GameObject("Inner");
		inner.transform.parent = parent.transform;
		// Unlike a plain Destroy, the child count drops at once, so the object leaves its parent
		// in the same call. The object itself is gone only after the next frame.
		fsm.StandInRun(new RZ_FastDestroyObject { gameObject = inner });
		Assert.Equal(0, parent.transform.childCount);
		StandIn.Engine.Step();
		Assert.True(inner == null);

		var owner = new GameObject("Owner");
		// An empty target list with DestroySelf destroys the GameObject that owns the running Fsm.
		// A separate host is used so the shared fsm survives.
		Host(owner).StandInRun(new RZ_DestroyObject { gameObject = new FsmGameObject[0], DestroySelf = true });
		StandIn.Engine.Step();
		Assert.True(owner == null);

		var target = new GameObject("Target");
		var targetFsm = target.AddComponent<PlayMakerFSM>();
		var template = ScriptableObject.CreateInstance<FsmTemplate>();
		fsm.StandInRun(new SetGOTemplate { GameObject = Of(target), template = template });
		Assert.Same(template, targetFsm.FsmTemplate);
		// On an object with no PlayMakerFSM the action stops without finishing and writes the
		// logged message checked below.
		fsm.StandInRun(new SetGOTemplate { GameObject = Of(parent), template = template });
		Assert.False(fsm.StandInRunning);
		Assert.True(Logged("Нету преймейкера"));

		var mesh = new Mesh();
		var source = Shape("Heart", Mat("HeartMat", Color.red));
		source.AddComponent<MeshFilter>().sharedMesh = mesh;
		var particles = new GameObject("Particles").AddComponent<ParticleSystemRenderer>();
		// The particle renderer takes the source's mesh and its shared material.
		fsm.StandInRun(new RZ_motherDayParticle { GO = source, particle = particles.gameObject });
		Assert.Same(mesh, particles.mesh);
		Assert.Same(source.GetComponent<Renderer>().sharedMaterial, particles.sharedMaterial);

		var blocker = MakeCamera().gameObject.AddComponent<BoxCollider>();
		// Lock and Unlock switch the BoxCollider on the main camera's object, disabling it to
		// unlock and enabling it to lock.
		fsm.StandInRun(new RZ_LOCK_SCREEN { Status = RZ_LOCK_SCREEN.StatusEnum.Unlock });
		Assert.False(blocker.enabled);
		fsm.StandInRun(new RZ_LOCK_SCREEN { Status = RZ_LOCK_SCREEN.StatusEnum.Lock });
		Assert.True(blocker.enabled);
	}

	[Fact]
	public void J33_FlowAndValueActionsSendEventsAndMove()
	{
		var fsm = Host();
		// Each run advances the index. With To = 3 the first two runs send "loop" and the third
		// sends "exit", and ResetIndexOnExit puts the index back to 0.
		var loop = new RZ_FOR { To = 3, ResetIndexOnExit = true, loop = new FsmEvent("loop"), exit = new FsmEvent("exit") };
		for (int n = 0; n < 3; n++) fsm.StandInRun(loop);
		Assert.Equal(new[] { "loop", "loop", "exit" }, fsm.EventsSent);
		Assert.Equal(0, loop.Index.Value);

		var text = new RZ_StringRegister { startString = "Tom", register = Register.Uppercase };
		fsm.StandInRun(text);
		Assert.Equal("TOM", text.resultString.Value);
		text.register = Register.Lowercase;
		fsm.StandInRun(text);
		Assert.Equal("tom", text.resultString.Value);

		var other = new GameObject("Other");
		other.transform.position = new Vector3(3f, 0f, 0f);
		// The host Fsm sits at the origin and Other at x = 3, so with distance 3 not less than 1
		// the action keeps running.
		fsm.StandInRun(new RZ_GetDistance { GOto = Of(other), targetDistance = 1f, GreaterLess = Distance.Less, Exit = new FsmEvent("near") });
		StandIn.Engine.Step();
		Assert.True(fsm.StandInRunning);
		// The near event fires with z at 9, so the distance checked here leaves z out: 0.5 in x
		// against the threshold of 1.
		other.transform.position = new Vector3(0.5f, 0f, 9f);
		StandIn.Engine.Step();
		Assert.Equal("near", fsm.LastTransition);

		var anim = new GameObject("Anim").AddComponent<Animation>();
		anim.AddClip(new AnimationClip { wrapMode = WrapMode.Loop }, "wave");
		anim.Play("wave");
		var check = new RZ_AnimationIsPlayingWithName { animObj = Of(anim.gameObject), AnimName = "wave", isPlaying = new FsmEvent("playing"), isNotPlaying = new FsmEvent("stopped") };
		fsm.StandInRun(check);
		Assert.Equal("playing", fsm.LastTransition);
		anim.Stop();
		fsm.StandInRun(check);
		Assert.Equal("stopped", fsm.LastTransition);
		// Every frame with only the not-playing event: it waits until the animation ends.
		check.isPlaying = null;
		// With everyFrame the check repeats each frame and, having no playing event, leaves only
		// when the animation stops.
		check.everyFrame = true;
		anim.Play("wave");
		fsm.StandInRun(check);
		StandIn.Engine.Step();
		Assert.True(fsm.StandInRunning);
		anim.Stop();
		StandIn.Engine.Step();
		Assert.Equal("stopped", fsm.LastTransition);

		var scenario = new GameObject("Scenario2");
		var slot = new GameObject("P_1");
		slot.transform.parent = new GameObject("Row").transform;
		slot.transform.parent.parent = scenario.transform;
		var pers = new GameObject("Pers");
		pers.transform.parent = slot.transform;
		new GameObject("Body").transform.parent = pers.transform;
		// The action renames its owner from the hierarchy above it, here Scenario2 → Row → P_1.
		// The asserted names are P4 for the object and 4_PERS for its first child.
		Host(pers).StandInRun(new Velverel_Halloween_NameForScenario());
		Assert.Equal("P4", pers.name);
		Assert.Equal("4_PERS", pers.transform.GetChild(0).name);

		var ball = new GameObject("Ball");
		// Starting from the origin, the ball flies to (4, 0, 5) on an arc 1 unit high under
		// gravity 10.
		var fly = new RZ_MoveByCurve { TargetPosition = new Vector3(4f, 0f, 5f), Gravity = 10f, Height = 1f, FinishEvent = new FsmEvent("landed") };
		var ballFsm = Host(ball);
		ballFsm.StandInRun(fly);
		// The flight time is twice the rise time √(2·1/10) = √0.2, about 0.894 s.
		Assert.Equal(2f * Mathf.Sqrt(0.2f), fly.storeTime.Value, 4);
		StandIn.Engine.Step(27);
		Vector3 p = ball.transform.position;
		// After 27 frames (0.45 s, about half the flight) x is near 4 · 0.45 / 0.894 ≈ 2.012 and y
		// is near the peak of 1. z is already 5, so z is not part of the arc.
		Assert.True(Mathf.Abs(p.x - 2.012f) < 0.01f && Mathf.Abs(p.y - 1f) < 0.01f && p.z == 5f, p.ToString());
		StandIn.Engine.Step(27);
		Assert.Equal(new Vector3(4f, 0f, 5f), ball.transform.position);
		Assert.Equal("landed", ballFsm.LastTransition);

		// storeResult follows the left mouse button frame by frame, false, then true while held,
		// then false again.
		var press = new RZ_GetMouseButton();
		fsm.StandInRun(press);
		StandIn.Engine.Step();
		Assert.False(press.storeResult.Value);
		StandIn.Engine.SetMouseButton(0, true);
		StandIn.Engine.Step();
		Assert.True(press.storeResult.Value);
		StandIn.Engine.SetMouseButton(0, false);
		StandIn.Engine.Step();
		Assert.False(press.storeResult.Value);
	}

	[Fact]
	public void J34_HelpHandClonesMovesFadesAndRepeats()
	{
		// The hand's material starts fully transparent, so a maximum alpha of 1 later proves that
		// it faded in.
		var hand = Shape("Hand", Mat("HandMat", new Color(1f, 1f, 1f, 0f)));
		var fsm = Host(hand);
		var star = Shape("Star", Mat("StarMat", Color.yellow));
		star.transform.position = new Vector3(2f, 1f, 0f);
		star.transform.localScale = new Vector3(2f, 2f, 2f);
		star.AddComponent<BoxCollider>();
		var anim = star.AddComponent<Animation>();
		anim.AddClip(new AnimationClip { wrapMode = WrapMode.Loop }, "shine");
		anim.Play("shine");
		var moveTo = new Vector3(-2f, -1f, 0f);
		// A one-shot effect: the hand goes on once it has ended.
		var effect = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Tests/OneShotEffect"));
		effect.SetActive(false);
		// Only BoxCollider is listed for removal from the clone. The clone should come out 1.5 ×
		// 1.5 × 1 in scale, stay 20 units in front, and finish with the "done" event.
		var help = new RZ_HelpHandControl { OriginalGO = star, EffectGO = effect, moveTo = moveTo, rotateTo = Vector3.zero, scaleTo = new Vector3(1.5f, 1.5f, 1f),
			appearanceTime = 0.1f, moveSpeed = 60f, isAnimationPlayingTest = true, startWait = 0.1f, loopWait = 0.3f,
			destroyComponents = new FsmString[] { "BoxCollider" }, finishEvent = new FsmEvent("done") };

		fsm.StandInRun(help);
		// While the star's animation plays, the hand waits over the star without cloning it.
		StandIn.Engine.Step(20);
		Assert.Equal(0, hand.transform.childCount);
		Assert.Equal(star.transform.position, hand.transform.position);
		anim.Stop();
		// Two frames after the animation stops, the star is cloned under the hand at local (0, 0,
		// 20) with its BoxCollider removed. Its world scale matches the star's 2.
		StandIn.Engine.Step(2);
		var clone = hand.transform.GetChild(0).gameObject;
		Assert.Equal("Star", clone.name);
		Assert.Equal(new Vector3(0f, 0f, 20f), clone.transform.localPosition);
		Assert.Null(clone.GetComponent<BoxCollider>());
		Assert.Equal(star.transform.lossyScale, clone.transform.lossyScale);

		var handMat = hand.GetComponent<Renderer>().material;
		float maxAlpha = 0f;
		bool reached = false;
		// The loop runs up to 500 frames, stopping when the action ends. It records the hand's
		// highest alpha and whether the hand reached moveTo while the clone still existed.
		for (int n = 0; n < 500 && fsm.StandInRunning; n++)
		{
			StandIn.Engine.Step();
			maxAlpha = Mathf.Max(maxAlpha, handMat.color.a);
			reached |= clone != null && hand.transform.position == moveTo;
		}
		Assert.Equal("done", fsm.LastTransition);
		Assert.True(reached && maxAlpha == 1f);
		Assert.False(effect.activeSelf);
		Assert.True(clone == null);
		Assert.Equal(0f, handMat.color.a);
		Assert.Equal(Vector3.one, hand.transform.localScale);

		// Rerunning the same action with the animation already stopped: no clone after 12 frames,
		// one by 22, and the hand back over the star.
		fsm.StandInRun(help);
		StandIn.Engine.Step(12);
		Assert.Equal(0, hand.transform.childCount);
		StandIn.Engine.Step(10);
		Assert.Equal(1, hand.transform.childCount);
		Assert.Equal(star.transform.position, hand.transform.position);

		// A RZ_HandKiller on an object named HelpHand deactivates it and removes itself within a
		// frame.
		var killer = new GameObject("HelpHand");
		killer.AddComponent<RZ_HandKiller>();
		StandIn.Engine.Step();
		Assert.False(killer.activeSelf);
		Assert.Null(killer.GetComponent<RZ_HandKiller>());
	}

	[Fact]
	public void J34_HelpHandEndsWhenTheObjectGoesAndTapsWithoutAnEffect()
	{
		var hand = Shape("Hand", Mat("HandMat", Color.white));
		var fsm = Host(hand);
		var star = Shape("Star", Mat("StarMat", Color.yellow));
		var anim = star.AddComponent<Animation>();
		anim.AddClip(new AnimationClip { wrapMode = WrapMode.Loop }, "shine");
		anim.Play("shine");
		var moveTo = new Vector3(-2f, -1f, 0f);
		var help = new RZ_HelpHandControl { OriginalGO = star, moveTo = moveTo, scaleTo = Vector3.one, appearanceTime = 0.1f, moveSpeed = 60f,
			isAnimationPlayingTest = true, startWait = 0.1f, loopWait = 0.1f, finishEvent = new FsmEvent("done") };

		// The object goes as its animation ends: the hand ends, cloning nothing.
		fsm.StandInRun(help);
		// The star is destroyed in the same frame its animation stops. The hand must then finish
		// with "done" and log no exception.
		StandIn.Engine.Step(10);
		anim.Stop();
		UnityEngine.Object.Destroy(star);
		StandIn.Engine.Step(2);
		Assert.Equal("done", fsm.LastTransition);
		Assert.False(Logged("Exception"));

		// Tap only and no effect: no clone is made, and the hand still moves and fades out.
		help.OriginalGO = Shape("Ball", Mat("BallMat", Color.red));
		// With onlyTap set and no effect, no clone is made, yet the hand still reaches moveTo and
		// the action ends with "done".
		help.isAnimationPlayingTest = false;
		help.onlyTap = true;
		fsm.StandInRun(help);
		for (int n = 0; n < 200 && fsm.StandInRunning; n++) StandIn.Engine.Step();
		Assert.Equal("done", fsm.LastTransition);
		Assert.Equal(moveTo, hand.transform.position);
		Assert.Equal(0, hand.transform.childCount);
	}
}
