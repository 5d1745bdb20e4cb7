/*
 * Exercises ScenarioPlayer, which reads indented script lines into a tree of ScenarioEntry nodes
 * and runs them as stages over frames. Each test builds a player on a "Story" object and counts
 * its trace lines in DebugGUI.logs, and variables are read through the static GetVar. The tests
 * check loops, jumps, stopping, locale-independent number parsing, a failing stage, and that
 * ToText turns a tree back into text the player reads the same way.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// J23 scenario player: text → entry tree → stages over frames; failing stages; ToText.
public class ScenarioTests : EngineTest
{
	/// <summary>
	/// Variables and logs are statics that carry over between tests, so they are cleared first. A
	/// camera is made because sounds are placed under it.
	/// </summary>
	public ScenarioTests()
	{
		ScenarioPlayer.global_vars.Clear();
		ScenarioPlayer.global_obj_vars.Clear();
		DebugGUI.logs.Clear();
		MakeCamera();
	}

	static ScenarioPlayer Play(params string[] lines)
	{
		var player = new GameObject("Story").AddComponent<ScenarioPlayer>();
		player.source_code.lines = lines;
		// PrintTrace logs each stage as it runs under the player's object name, and Traced counts
		// those entries.
		player.PrintTrace = true;
		return player;
	}

	static int Traced(string stage)
	{
		return DebugGUI.logs.Count(l => l.logString == stage && l.tag == "Story");
	}

	[Fact]
	public void AScenarioSetsVariablesPlaysSoundAndAnimationLoopsWithGotoAndStops()
	{
		var hero = new GameObject("Hero");
		var animation = hero.AddComponent<Animation>();
		// Tab-indented lines become children of the label above them. goto end skips setting
		// [skipped], and stop ends the run before [never] is set.
		var player = Play(
			"set [greeting] hello",
			"set [line] [greeting] world",
			"label again",
			"\tsound Jump",
			"\tanim Jump 2 &object=0",
			"\tloop 2",
			"goto end",
			"set [skipped] 1",
			"label end",
			"\tstop",
			"set [never] 1");
		// The objects list is set after Play, and &object=0 in the anim line refers to its first
		// element, the Hero.
		player.source_code.objects = new UnityEngine.Object[] { hero };
		StandIn.Engine.Step();
		Assert.Equal("hello world", ScenarioPlayer.GetVar("[line]"));
		Assert.Equal("Jump", UnityEngine.Object.FindObjectOfType<AudioSource>().clip.name);
		Assert.False(animation.isPlaying);
		// The animation has not started on the first frame and is playing after 31 more, so the
		// anim stage runs only after the sound stage before it.
		StandIn.Engine.Step(31);
		Assert.True(animation.IsPlaying("Jump"));
		StandIn.Engine.Step(300);
		// loop 2 runs the label's body twice, so the anim stage is traced twice, while stop is
		// traced once.
		Assert.Equal(2, Traced("anim Jump 2"));
		Assert.Equal(1, Traced("stop"));
		Assert.Null(ScenarioPlayer.GetVar("[skipped]", null));
		Assert.Null(ScenarioPlayer.GetVar("[never]", null));
	}

	[Fact]
	public void DottedNumbersReadTheSameOnACommaLocale()
	{
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try {
			var hero = new GameObject("Hero");
			var animation = hero.AddComponent<Animation>();
			// Under de-DE the dotted 0.5 still parses, as the sound volume and as the animation
			// speed.
			Play("sound Jump 0.5", "anim Jump 0.5 &object=0").source_code.objects = new UnityEngine.Object[] { hero };
			StandIn.Engine.Step();
			Assert.Equal(0.5f, UnityEngine.Object.FindObjectOfType<AudioSource>().volume);
			StandIn.Engine.Step(61);
			Assert.Equal(0.5f, animation["Jump"].speed);
		} finally {
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void AFailingStageIsLoggedWithItsThreadTagAndEndsItsThread()
	{
		// The unknown stage "dance" raises an exception that is logged with the Story tag and
		// shows the log window. Its thread ends, so the stage after it never sets [after].
		Play("sound Jump", "dance", "set [after] 1");
		StandIn.Engine.Step(60);
		var error = DebugGUI.logs.Single(l => l.logType == LogType.Exception);
		Assert.Equal("Story", error.tag);
		Assert.Contains("Unknown stage 'dance'", error.logString);
		Assert.True(DebugGUI.Instance.wndLogs.is_visible);
		Assert.Null(ScenarioPlayer.GetVar("[after]", null));
	}

	[Fact]
	public void ToTextExportsTheTreeThatTheScenarioTextGivesBack()
	{
		var root = new ScenarioEntry("");
		root.Add("set [a] 1");
		root.Add("label end");
		root.subentries[1].Add("set [b] [a]");
		root.subentries[1].Add("stop");
		string text = root.ToText(true);
		// Top-level entries get three tabs and each nesting level adds one more, so the label's
		// children carry four.
		Assert.Equal("\t\t\tset [a] 1\n\t\t\tlabel end\n\t\t\t\tset [b] [a]\n\t\t\t\tstop", text.Replace(Environment.NewLine, "\n"));
		var player = Play(text.Split(Environment.NewLine));
		StandIn.Engine.Step();
		// The parsed tree is read from the private root_entry field so it can be compared with the
		// tree that produced the text.
		var parsed = (ScenarioEntry)typeof(ScenarioPlayer).GetField("root_entry", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(player);
		Assert.Equal(text, parsed.ToText(true));
		Assert.Equal("1", ScenarioPlayer.GetVar("[b]"));
	}
}
