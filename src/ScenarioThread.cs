/*
 * Holds one running scenario thread: its root stage, its name, and a debug tag made of the player
 * object's name plus the name in parentheses. The tag is registered in
 * ScenarioPlayer.all_thread_tags, and the class also keeps goto and stop flags.
 */
using Beldero.Utils;

public class ScenarioThread
{
    internal string goto_label = "";
    internal bool stop_scenario = false;
    internal bool goto_loop = false;

    public string name { get; private set; }
    public ScenarioStages.Stage root_stage { get; private set; }
    public string tag { get; private set; }

    public ScenarioThread(string name, ScenarioStages.Stage stage)
    {
        this.name = name;
        this.root_stage = stage;

        // The stage's scenario_player must already be set, or reading its name fails.
        tag = root_stage.scenario_player.name;
        if (!string.IsNullOrEmpty(name))
            tag = tag + " (" + name + ")";

        if (!ScenarioPlayer.all_thread_tags.Contains(tag))
            ScenarioPlayer.all_thread_tags.Add(tag);
    }

    /// <summary>
    /// Only stores the label and loop flag, and nothing here clears them.
    /// </summary>
    public void SetGoto(string goto_label, bool goto_loop = false)
    {
        this.goto_label = goto_label;
        this.goto_loop = goto_loop;
    }
}
