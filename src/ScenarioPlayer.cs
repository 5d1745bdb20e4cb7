/*
 * Keeps a shared store of string and object variables, builds a tree of ScenarioEntry nodes from a
 * Scenario component or from indented text, and runs that tree as a list of threads, each rooted
 * at a stage. Init runs once, from Awake when InitOnAwake is set and otherwise from Start. It
 * calls each stage info's init hook, builds the tree, and adds a root thread that is updated at
 * once. Each Update refreshes the time variable, updates every thread, marks a thread finished if
 * it throws, and then drops finished threads. A nested debug window lists thread tags as log
 * filters and dumps every variable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Beldero.Utils;

public class ScenarioPlayer : MonoBehaviour
{
    //---------------------------------------------------
    //  GLOBAL VARS
    //---------------------------------------------------

    public static Dictionary<string, string> global_vars = new Dictionary<string, string>();
    public static Dictionary<string, UnityEngine.Object> global_obj_vars = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// With add_brackets the key is wrapped, so "hp" looks up "[hp]". A missing key returns dflt.
    /// </summary>
    public static string GetVar(string name, string dflt = "", bool add_brackets = false)
    {
        if (add_brackets) name = "[" + name + "]";
        string val;
        if (!global_vars.TryGetValue(name, out val))
            return dflt;
        return val;
    }

    public static int GetIntVar(string name, int dflt = 0, bool add_brackets = false)
    {
        // A null default lets a missing key be told apart from a stored value. A stored "abc"
        // fails to parse and also yields dflt.
        string val = GetVar(name, null, add_brackets);
        int int_val;
        if (val == null || !int.TryParse(val, out int_val))
            return dflt;
        return int_val;
    }

    /// <summary>
    /// float.TryParse and float.ToString in SetFloatVar both use the current culture, so values
    /// round-trip within one culture.
    /// </summary>
    public static float GetFloatVar(string name, float dflt = 0, bool add_brackets = false)
    {
        string val = GetVar(name, null, add_brackets);
        float float_val;
        if (val == null || !float.TryParse(val, out float_val))
            return dflt;
        return float_val;
    }

    /// <summary>
    /// Bools are stored as integers. "0" reads as false and any other integer, such as "2", as
    /// true. Text like "true" fails to parse and yields dflt.
    /// </summary>
    public static bool GetBoolVar(string name, bool dflt = false, bool add_brackets = false)
    {
        string val = GetVar(name, null, add_brackets);
        int int_val;
        if (val == null || !int.TryParse(val, out int_val))
            return dflt;
        return int_val != 0;
    }

    /// <summary>
    /// Object keys are wrapped in curly braces and kept in a separate dictionary, so "{x}" and
    /// "[x]" never clash.
    /// </summary>
    public static UnityEngine.Object GetObjVar(string name, UnityEngine.Object dflt = null, bool add_brackets = false)
    {
        if (add_brackets) name = "{" + name + "}";
        UnityEngine.Object val;
        if (!global_obj_vars.TryGetValue(name, out val))
            return dflt;
        return val;
    }

    public static void SetVar(string name, string v, bool add_brackets = false)
    {
        if (add_brackets) name = "[" + name + "]";
        global_vars[name] = v;
    }

    public static void SetIntVar(string name, int v, bool add_brackets = false)
    {
        if (add_brackets) name = "[" + name + "]";
        global_vars[name] = v.ToString();
    }

    public static void SetFloatVar(string name, float v, bool add_brackets = false)
    {
        if (add_brackets) name = "[" + name + "]";
        global_vars[name] = v.ToString();
    }

    public static void SetBoolVar(string name, bool v, bool add_brackets = false)
    {
        if (add_brackets) name = "[" + name + "]";
        // Writes 1 or 0, the integer form that GetBoolVar parses back.
        global_vars[name] = (v ? 1 : 0).ToString();
    }

    public static void SetObjVar(string name, UnityEngine.Object v, bool add_brackets = false)
    {
        if (add_brackets) name = "{" + name + "}";
        global_obj_vars[name] = v;
    }

    //---------------------------------------------------
    //  ALL THREAD TAGS
    //---------------------------------------------------

    public static HashSet<string> all_thread_tags = new HashSet<string>();

    //---------------------------------------------------
    //  WINDOW
    //---------------------------------------------------

    public class ScenarioWindow : GuiWindow
    {
        /// <summary>
        /// Shared by all windows and created lazily, because GUI.skin is only read while the window
        /// body is drawn.
        /// </summary>
        static GUIStyle btn_style;

        public ScenarioWindow() : base() {
            title = "Scenarios";
            windowRect = new Rect(0, 0, 200, 200);
            Center();
            BodyCallback = Draw_Body;
        }

        void InitStyles() {
            if (btn_style == null) {
                btn_style = new GUIStyle(GUI.skin.button);
                btn_style.alignment = TextAnchor.MiddleLeft;
                btn_style.margin = new RectOffset(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// The toggles act like radio buttons. Clicking an unselected tag makes it the log filter,
        /// and clicking the selected one clears the filter to null, so at most one tag is selected.
        /// </summary>
        void Draw_Body(GuiWindow wnd)
        {
            InitStyles();

            string filter = DebugGUI.Instance.wndLogs.filterTag;
            foreach (string tag in ScenarioPlayer.all_thread_tags) {
                bool cur = tag == filter;

                bool val = GUILayout.Toggle(cur, tag, btn_style, GUILayout.ExpandWidth(false));
                if (val && !cur)
                    filter = tag;
                else if (!val && cur)
                    filter = null;
            }
            DebugGUI.Instance.wndLogs.filterTag = filter;

            foreach (var kv in ScenarioPlayer.global_vars)
                GUILayout.Label(kv.Key + " := " + kv.Value);

            foreach (var kv in ScenarioPlayer.global_obj_vars)
                GUILayout.Label(kv.Key + " := " + kv.Value.name);
        }
    }

    /// <summary>
    /// Created in Awake only when a DebugGUI instance exists.
    /// </summary>
    public ScenarioWindow wndScenario = null;

    //---------------------------------------------------
    //  OPTIONS
    //---------------------------------------------------

    public bool PrintTrace = false;
    /// <summary>
    /// Runs Init in Awake instead of waiting for Start.
    /// </summary>
    public bool InitOnAwake = false;
    /// <summary>
    /// Init forces this on when no Scenario component is present, and the tree is then parsed from
    /// source_code.
    /// </summary>
    public bool UseText = false;
    public bool UseBracketComments = false;
    /// <summary>
    /// Holds the text lines plus an object table that "&amp;object=" tags index into.
    /// </summary>
    public TextWithFields source_code = new TextWithFields();

    //---------------------------------------------------

    private bool initialized = false;
    private Scenario scenario = null;
    /// <summary>
    /// Root node with an empty value. In text mode its subentries are the unindented lines.
    /// </summary>
    private ScenarioEntry root_entry = null;

    //---------------------------------------------------

    internal List<ScenarioThread> threads = new List<ScenarioThread>();

    //---------------------------------------------------
    //  GLOBAL TIME
    //---------------------------------------------------

    public static bool SyncTimeRealtime { get; set; }
    /// <summary>
    /// When set, the sound's playback time drives SyncTime.
    /// </summary>
    public static AudioSource SyncTimeSound { get; set; }

    /// <summary>
    /// Priority runs from the sound's time, to Time.time, to real time since startup when
    /// SyncTimeRealtime is set.
    /// </summary>
    public static float SyncTime
    {
        get {
            if (SyncTimeSound != null)
                return SyncTimeSound.time;
            else if (!SyncTimeRealtime)
                return Time.time;
            else
                return Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// The name is already bracketed, so scripts read it as "[Time.time]" even though add_brackets
    /// is false.
    /// </summary>
    public static void UpdateTimeVars()
    {
        SetFloatVar("[Time.time]", SyncTime);
    }

    //---------------------------------------------------
    //  INIT
    //---------------------------------------------------

    private void Init()
    {
        // Guards against a second run, since both Awake and Start call Init.
        if (initialized) return;
        initialized = true;

        UpdateTimeVars();

        foreach (var kv in ScenarioStages.StageInfos)
            if (kv.Value.OnScenarioInit != null)
                kv.Value.OnScenarioInit();

        scenario = GetComponent<Scenario>();
        if (scenario == null) UseText = true;
        if (UseText) {
            root_entry = new ScenarioEntry("");
            root_entry.subentries = new List<ScenarioEntry>();
            ParseSourceCode();
        } else {
            root_entry = scenario.root_entry;
        }

        // Passing true runs the first Update during Init itself.
        AddRootStageThread(true); // Yes, init & update it right now!
    }

    /// <summary>
    /// Each line's elements are read in turn. Leading elements whose first character is whitespace
    /// each add one to indent. An "&amp;object=" tag or the first non-whitespace element ends the
    /// indent, and a line that is all whitespace makes no entry. Two parallel stacks track
    /// ancestors and their indents, with the root at -1. Example: lines "a", " b", " c", "d" give
    /// indents 0, 1, 1, 0. a is pushed under root, b under a, c replaces b as a sibling under a,
    /// and d pops c, then replaces a under root.
    /// </summary>
    private void ParseSourceCode()
    {
        int obj_count = source_code.objects.Length;

        List<ScenarioEntry> parent_stack = new List<ScenarioEntry>();
        List<int> indent_stack = new List<int>();

        parent_stack.Add(root_entry);
        indent_stack.Add(-1);

        foreach (var line in source_code.lines)
        {
            bool is_indented = true;
            int indent = 0;
            StringBuilder str_builder = new StringBuilder();
            ScenarioEntry next_entry = new ScenarioEntry("");
            next_entry.subentries = new List<ScenarioEntry>();
            UnityEngine.Object next_obj = null;

            foreach (var elem in TextWithFields.ParseElements(line))
            {
                if (TextWithFields.IsMeta(elem))
                {
                    if (TextWithFields.IsTag(elem, "&object="))
                    {
                        string data = elem;
                        TextWithFields.TagAndData(ref data);

                        int obj_index;
                        // A non-numeric or out-of-range index leaves next_obj null.
                        if (!int.TryParse(data, out obj_index)) obj_index = -1;
                        if (obj_index >= 0 && obj_index < obj_count)
                            next_obj = source_code.objects[obj_index];

                        // An object tag also ends indentation, so a line holding only an object
                        // still makes an entry.
                        is_indented = false;
                    }
                }
                else
                {
                    if (is_indented)
                    {
                        // After the first non-whitespace element, all later elements are appended,
                        // including inner spaces.
                        is_indented = char.IsWhiteSpace(elem, 0);
                        if (is_indented) ++indent;
                    }
                    if (!is_indented)
                        str_builder.Append(elem);
                }
            }

            if (!is_indented)
            {
                next_entry.val_data = str_builder.ToString();
                next_entry.obj_data = next_obj;

                int parent_level = indent_stack.Count - 1;
                // Pops every level deeper than this line. With indents -1, 0, 4 and a line at 2,
                // the 4 level is popped and the line becomes a child of the level-0 entry.
                while (indent < indent_stack[parent_level]) {
                    parent_stack.RemoveAt(parent_stack.Count - 1);
                    indent_stack.RemoveAt(indent_stack.Count - 1);
                    --parent_level;
                }

                ScenarioEntry parent = null;
                if (indent > indent_stack[parent_level]) {
                    parent = parent_stack[parent_stack.Count - 1];
                    parent_stack.Add(next_entry);
                    indent_stack.Add(indent);
                } else {
                    // A line at the same indent as the top replaces it as the latest sibling and
                    // takes the top's parent.
                    parent = parent_stack[parent_stack.Count - 2];
                    parent_stack[parent_stack.Count - 1] = next_entry;
                }

                parent.subentries.Add(next_entry);
            }
        }

    }

    /// <summary>
    /// Wraps root_entry in a nested stage with fresh substitution tables and an unnamed thread. The
    /// player is set before the thread is built because the thread reads it for its tag. Each call
    /// starts another thread over the same tree.
    /// </summary>
    public void AddRootStageThread(bool update = false)
    {
        UpdateTimeVars();

        var sstage = ScenarioStages.Stage_Nested.Create(null, root_entry) as ScenarioStages.Stage_Nested;
        sstage.substitutes = new Dictionary<string, string>();
        sstage.obj_substitutes = new Dictionary<string, UnityEngine.Object>();
        sstage.scenario_player = this;
        sstage.scenario_thread = new ScenarioThread("", sstage);
        sstage.Init("", null);

        threads.Add(sstage.scenario_thread);
        if (update) sstage.Update();
    }

    //---------------------------------------------------
    //  MONO
    //---------------------------------------------------

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Additive loads are ignored, so only full scene changes reach the stage hooks.
        if (mode != LoadSceneMode.Single)
            return;

        UpdateTimeVars();
        foreach (var kv in ScenarioStages.StageInfos)
            if (kv.Value.OnLevelWasLoaded != null)
                kv.Value.OnLevelWasLoaded();
    }

    void Awake()
    {
        var gui = DebugGUI.Instance;
        if (gui != null && wndScenario == null) {
            wndScenario = new ScenarioWindow();
            gui.AddExtraWindow(wndScenario);
        }

        // Removed again in OnDestroy so the static event does not call a destroyed player.
        SceneManager.sceneLoaded += OnSceneLoaded;

        if (InitOnAwake)
            Init();
    }

    void Start()
    {
        Init();
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void Update()
    {
        bool has_stopped_entries = false;

        UpdateTimeVars();

        bool entry_exception = false;

        // threads.Count is read on every pass, so a thread added while the loop runs is also
        // updated this frame.
        for (int i = 0; i < threads.Count; ++i)
        {
            var thr = threads[i];
            try { thr.root_stage.Update(); }
            catch (Exception ex) {
                entry_exception = true;
                // Tags the log with the failing thread, which the window can then filter on.
                // Marking the thread finished removes it below, and the other threads keep
                // running.
                DebugGUI.LogTag = thr.tag;
                if (UnityEngine.Debug.isDebugBuild) UnityEngine.Debug.LogException(ex);
                thr.root_stage.is_finished = true;
            }

            if (thr.root_stage.is_finished)
                has_stopped_entries = true;
        }


        // Opens the log window at half the screen, scrolled to the end, but only when it is
        // hidden.
        if (entry_exception)
        {
            var gui = DebugGUI.Instance;
            gui.InitWindows(false);
            if (!gui.wndLogs.is_visible) {
                var rect = gui.wndLogs.windowRect;
                rect.width = Screen.width * 0.5f;
                rect.height = Screen.height * 0.5f;
                gui.wndLogs.windowRect = rect;
                gui.wndLogs.scrollPosition = new Vector2(0, float.PositiveInfinity);
                gui.wndLogs.Show();
            }
        }


        if (has_stopped_entries)
        {
            // Removes in reverse so earlier indices stay valid.
            for (int i = threads.Count - 1; i >= 0; --i)
                if (threads[i].root_stage.is_finished)
                    threads.RemoveAt(i);
        }
    }

    void OnGUI()
    {
        for (int i = 0; i < threads.Count; ++i)
            threads[i].root_stage.OnGUI();
    }
}
