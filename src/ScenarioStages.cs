/*
 * Runs scenario entries as a tree of stage objects, each polled through Update once per frame
 * until it sets is_finished. Stage.Create reads an entry's kind word and builds the stage from
 * StageInfos; Stage_Nested then calls Init with the rest of the text and the entry's object, so
 * Create must come before Init. Child stages share their parent's player, thread and substitute
 * tables. goto, loop and stop do not move control themselves: they set flags on the shared
 * ScenarioThread, and each enclosing Stage_Nested acts on those flags once its current child
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Beldero.Utils;

// The stages a scenario runs. An entry's text is its stage kind (a key of StageInfos) and then its arguments:
//   set [var] value | set {var} &object=N | sound path [volume] | anim name [speed] &object=N | anim {var} name [speed]
//   label name | goto name | loop [times] | stop
// An entry without a kind, and a label, run their subentries in order. goto jumps to a label of the block it is in or
// of an enclosing one; loop restarts its block (for ever, or until the block has run the given times); stop ends the
// thread. [var] in a value, path or speed reads a substitute or a global variable. With the player's PrintTrace, each
// stage's text is logged under its thread tag as it starts.
public class ScenarioStages
{
    public class StageInfo
    {
        /// <summary>
        /// Builds a fresh stage each time an entry runs, so state such as a playing sound is not
        /// carried from one run to the next.
        /// </summary>
        public Func<Stage> Create;
        public Action OnScenarioInit;
        public Action OnLevelWasLoaded;
    }

    /// <summary>
    /// Keys must match exactly, case included; an entry whose text is blank gets the kind "" and so
    /// becomes a nested block.
    /// </summary>
    public static readonly Dictionary<string, StageInfo> StageInfos = new Dictionary<string, StageInfo>
    {
        { "", new StageInfo { Create = () => new Stage_Nested() } },
        { "label", new StageInfo { Create = () => new Stage_Nested() } },
        { "set", new StageInfo { Create = () => new Stage_Set() } },
        { "sound", new StageInfo { Create = () => new Stage_Sound() } },
        { "anim", new StageInfo { Create = () => new Stage_Anim() } },
        { "goto", new StageInfo { Create = () => new Stage_Goto() } },
        { "loop", new StageInfo { Create = () => new Stage_Loop() } },
        { "stop", new StageInfo { Create = () => new Stage_Stop() } },
    };

    /// <summary>
    /// Matches a bracketed name with no brackets inside it, such as [speed]; the match keeps its
    /// brackets, so substitute and variable keys include them.
    /// </summary>
    static readonly Regex var_ref = new Regex(@"\[[^\[\]]*\]");

    // Cuts the first word off text and returns it.
    static string Word(ref string text)
    {
        // Example: "  sound  fx/pop 0.5 " returns "sound" and leaves "fx/pop 0.5"; blank text
        // returns "" and leaves "".
        text = text.Trim();
        int i = 0;
        while (i < text.Length && !char.IsWhiteSpace(text[i]))
            ++i;
        string word = text.Substring(0, i);
        text = text.Substring(i).Trim();
        return word;
    }

    public class Stage
    {
        public ScenarioPlayer scenario_player { get; set; }
        public ScenarioThread scenario_thread { get; set; }
        public bool is_finished { get; set; }

        /// <summary>
        /// Null only for a root block; Expand and Stage_Loop read through it.
        /// </summary>
        protected Stage_Nested parent;
        protected ScenarioEntry entry;
        protected string args = "";
        protected UnityEngine.Object obj;

        // A stage of the entry's kind, in the parent's player and thread; Init starts it.
        public static Stage Create(Stage_Nested parent, ScenarioEntry entry)
        {
            string text = entry.val_data;
            string kind = Word(ref text);
            StageInfo info;
            if (!StageInfos.TryGetValue(kind, out info))
                throw new Exception("Unknown stage '" + kind + "' in '" + entry.val_data.Trim() + "'");
            Stage stage = info.Create();
            stage.parent = parent;
            stage.entry = entry;
            // A root block has no parent, so its creator must set scenario_player and
            // scenario_thread before its first Update.
            if (parent != null) {
                stage.scenario_player = parent.scenario_player;
                stage.scenario_thread = parent.scenario_thread;
            }
            return stage;
        }

        public virtual void Init(string args, UnityEngine.Object obj)
        {
            this.args = args;
            this.obj = obj;
        }

        /// <summary>
        /// A stage that does not override Update finishes in the frame it starts.
        /// </summary>
        public virtual void Update()
        {
            is_finished = true;
        }

        public virtual void OnGUI()
        {
        }

        protected string Expand(string text)
        {
            // The enclosing block's substitutes take priority over global variables, and an
            // unknown name stays as written. Example: with the global [v] = 2, "x [v] [w]" gives
            // "x 2 [w]".
            return var_ref.Replace(text, m => {
                string v;
                return parent.substitutes.TryGetValue(m.Value, out v) || ScenarioPlayer.global_vars.TryGetValue(m.Value, out v) ? v : m.Value;
            });
        }
    }

    public class Stage_Nested : Stage
    {
        /// <summary>
        /// Init gives a child block the same dictionaries as its parent, so an entry added at any
        /// level is seen by the whole tree.
        /// </summary>
        public Dictionary<string, string> substitutes { get; set; }
        public Dictionary<string, UnityEngine.Object> obj_substitutes { get; set; }

        /// <summary>
        /// The number of times loop has restarted this block, which Stage_Loop compares with its
        /// count.
        /// </summary>
        internal int runs;
        int index;
        Stage current;

        public override void Init(string args, UnityEngine.Object obj)
        {
            base.Init(args, obj);
            if (parent != null) {
                substitutes = parent.substitutes;
                obj_substitutes = parent.obj_substitutes;
            }
        }

        // Runs the entries in order, as many as finish in this frame; a jump takes effect in the next frame.
        public override void Update()
        {
            // Each pass waits on the current child, acts on a thread flag, or starts the next
            // entry, so children that finish at once can let several entries run in one frame.
            ScenarioThread thread = scenario_thread;
            while (!is_finished)
            {
                if (current != null) {
                    current.Update();
                    if (!current.is_finished) return;
                    current = null;
                    ++index;
                }
                // The flag is not cleared here, so each enclosing block also finishes once its
                // child returns finished.
                if (thread.stop_scenario) {
                    is_finished = true;
                    return;
                }
                // Only the innermost block, whose child was the loop stage, restarts. The request
                // is reset before it returns, so enclosing blocks do not restart too.
                if (thread.goto_loop) {
                    thread.SetGoto("");
                    index = 0;
                    ++runs;
                    return;
                }
                // Searches only this block's entries. If the label is missing, the block finishes
                // with the request still set, and its parent searches next, and so on outward;
                // only the root throws. When the label is found, its entry starts in the next
                // frame.
                if (thread.goto_label != "") {
                    int i = entry.subentries_count > 0 ? entry.subentries.FindIndex(IsGotoLabel) : -1;
                    if (i < 0 && parent == null)
                        throw new Exception("goto: no label '" + thread.goto_label + "'");
                    if (i < 0) {
                        is_finished = true;
                    } else {
                        index = i;
                        thread.SetGoto("");
                    }
                    return;
                }
                // An empty block finishes on its first Update.
                if (index >= entry.subentries_count) {
                    is_finished = true;
                    return;
                }
                ScenarioEntry e = entry.subentries[index];
                if (scenario_player.PrintTrace) {
                    DebugGUI.LogTag = thread.tag;
                    UnityEngine.Debug.Log(e.val_data.Trim());
                }
                string text = e.val_data;
                // Drops the kind word so that Init receives only the arguments; Create reads the
                // kind from val_data on its own.
                Word(ref text);
                current = Create(this, e);
                current.Init(text, e.obj_data);
            }
        }

        bool IsGotoLabel(ScenarioEntry e)
        {
            string text = e.val_data;
            // The label name must equal the trimmed rest of the entry exactly.
            return Word(ref text) == "label" && text == scenario_thread.goto_label;
        }

        public override void OnGUI()
        {
            if (current != null)
                current.OnGUI();
        }
    }

    public class Stage_Set : Stage
    {
        public override void Update()
        {
            string value = args;
            string name = Word(ref value);
            // A name in braces stores the entry's object rather than text. Example: "set [n] 3"
            // stores "3" under "[n]", which Expand can then read.
            if (name.StartsWith("{"))
                ScenarioPlayer.SetObjVar(name, obj);
            else
                ScenarioPlayer.SetVar(name, Expand(value));
            is_finished = true;
        }
    }

    public class Stage_Sound : Stage
    {
        AudioController.Sound sound;

        public override void Update()
        {
            // Starts the sound only on the first Update; later frames only poll it, so the stage
            // lasts as long as the sound. Arguments are expanded before they are split, so one
            // variable can hold both path and volume.
            if (sound == null) {
                string text = Expand(args);
                string path = Word(ref text);
                float volume;
                // A missing or unreadable volume plays at 1; the invariant culture makes "0.5"
                // parse the same under every device locale.
                if (!float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out volume)) volume = 1;
                sound = ScenarioUtils.PlaySound(path, volume);
                if (sound == null)
                    throw new Exception("sound: cannot play '" + path + "'");
            }
            is_finished = sound.stopped;
        }
    }

    public class Stage_Anim : Stage
    {
        AnimBasic anim;

        public override void Update()
        {
            if (anim == null) {
                string text = Expand(args);
                string name = Word(ref text);
                UnityEngine.Object target = obj;
                if (name.StartsWith("{")) {
                    UnityEngine.Object o;
                    // Looks in the block's object substitutes first, then in the global object
                    // variables; the word after the braces is the animation name.
                    target = parent.obj_substitutes.TryGetValue(name, out o) ? o : ScenarioPlayer.GetObjVar(name);
                    name = Word(ref text);
                }
                float speed;
                if (!float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out speed)) speed = 1;
                Component c = target as Component;
                // Any target that is neither a Component nor a GameObject leaves go null.
                GameObject go = c != null ? c.gameObject : target as GameObject;
                anim = ScenarioUtils.PlayWithSound(go, name, speed);
                if (anim == null)
                    throw new Exception("anim: cannot play '" + name + "' on " + (go != null ? go.name : "no object"));
            }
            is_finished = !anim.isPlaying;
        }
    }

    public class Stage_Goto : Stage
    {
        public override void Update()
        {
            // Only requests the jump; the enclosing blocks perform it.
            scenario_thread.SetGoto(args.Trim());
            is_finished = true;
        }
    }

    public class Stage_Loop : Stage
    {
        public override void Update()
        {
            int times;
            // Without a valid count it loops for ever. With "loop 3" it restarts while runs + 1 <
            // 3: after the passes with runs 0 and 1, and on the third pass 3 < 3 fails, so the
            // block runs three times and continues past the loop.
            if (!int.TryParse(args, out times) || parent.runs + 1 < times)
                scenario_thread.SetGoto("", true);
            is_finished = true;
        }
    }

    public class Stage_Stop : Stage
    {
        public override void Update()
        {
            // The flag stays set on the thread, so every enclosing block finishes in turn.
            scenario_thread.stop_scenario = true;
            is_finished = true;
        }
    }
}
