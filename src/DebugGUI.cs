/*
 * Captures every log message Unity reports into a static linked list while logging is enabled, and
 * offers IMGUI windows for it. The main window has time pause, GUI scale, FPS, buttons for the log
 * and extra windows, and a scene loader. The log window filters entries by type and tag, and the
 * info box shows one message with its stack trace. OnEnable creates the windows and subscribes the
 * log handler, and OnDisable unsubscribes it. Update counts frames for the FPS figure and watches
 * for a three-click gesture that opens the main window.
 */
using UnityEngine;
using System;
using System.IO.Compression;
using System.Collections.Generic;
using Beldero.Utils;
using System.Diagnostics;

[MonoBehaviourSingletonAttribute (false, false, false, OnlyActive=false, AutoCreate=true)]
public class DebugGUI : MonoBehaviourSingleton<DebugGUI>
{
  /// <summary>
  /// Whenever LogType = Error == !
  /// Whenever LogType = Log == .
  /// Whenever LogType = Warning == ?
  ///
  /// # means log has been icluded due to reference to <see cref="DebugGUI.LogTag"/> matching logTag filter.
  /// </summary>
  #region Console

  #region Member Variables

  public static string LogTag = null;

  /// <summary>
  /// When false, incoming messages are dropped. NinjaLog clears it only for the length of its own
  /// call.
  /// </summary>
  public static bool LoggingEnabled = true;

  public struct Log
  {
    public string logString;
    public string stackTrace;
    public LogType logType;
    /// <summary>
    /// These colours are static, so changing one recolours every entry of that type.
    /// </summary>
    public static Color32 color_error = Color.red;
    public static Color32 color_warning = Color.yellow;
    public static Color32 color_log = Color.white;
    public Color32 color
    {
      get
      {
        switch (logType)
        {
        // Assert and Exception count as errors for colour and filtering alike.
        case LogType.Error:
        case LogType.Assert:
        case LogType.Exception:
          return color_error;
        case LogType.Warning:
          return color_warning;
        case LogType.Log:
          return color_log;

        default:
          return color_log;
        }
      }
    }

    public bool isError
    {
      get { return logType == LogType.Exception || logType == LogType.Error || logType == LogType.Assert; }
    }

    public bool isWarning
    {
      get { return logType == LogType.Warning; }
    }

    public bool isLog
    {
      get { return logType == LogType.Log; }
    }


    /// <summary>
    /// A log tag. When a tag filter is not null, only logs with a tag that matches the filter 
    /// are shown with the filter.
    /// </summary>
    public string tag;
    public Log(string logString, string stackTrace, LogType logType, string tag=null)
    {
      this.logString = logString;
      this.stackTrace = stackTrace;
      this.logType = logType;
      this.tag = tag;
    }
  }

  public static LinkedList<Log> logs = new LinkedList<Log>();
  #endregion
  #endregion


  /// <summary>
  /// LogTag is one-shot: the next received message takes the current value, and it is cleared
  /// afterwards even when logging is disabled. Setting LogTag right before a log call therefore
  /// tags that one message.
  /// </summary>
  static void HandleLog(string logString, string stackTrace, LogType logType)
  {
    if (LoggingEnabled == false)
    {
      LogTag = null;
      return;
    }

    if (LoggingEnabled)
    {
      logs.AddLast (new Log (logString, stackTrace, logType, DebugGUI.LogTag));
    }
    LogTag = null;

  }

  public static void NinjaLog (object message, UnityEngine.Object context = null)
  {
    // Capture is switched off around the call so the message reaches Unity's log but not the list,
    // and the previous setting is restored. Outside debug builds nothing is logged at all.
    bool wasEnabled = LoggingEnabled;
    LoggingEnabled = false;
    if (UnityEngine.Debug.isDebugBuild)
    {
      UnityEngine.Debug.Log (message, context);
    }
    LoggingEnabled = wasEnabled;
  }

  #region GUI Windows

  public class MainDebugWindow : GuiWindow
  {
    #region Member Variables


    public DebugGUI debug_gui;

    /// <summary>
    /// Static, so every main window shares the slider position. It starts at the scene active when
    /// the window was built.
    /// </summary>
    static float current_level;

    public MainDebugWindow() : base()
    {
      base.title = "Debug";
      base.windowRect = new Rect(0,0,200,200);
      base.BodyCallback = Draw_Body;
      current_level = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
    }

    #endregion

    #region Callbacks

    #endregion

    #region GUI Functions


    void Draw_Body(GuiWindow wnd)
    {
      GUILayout.BeginHorizontal();

      if (GUILayout.Button ("<"))
      {
        // The scale step is 0.125, and GUIScaleFactor clamps the accumulated value to [-1, 1].
        gui_scale_factor -= 0.125f;
      }
      // Pause is detected with an epsilon test rather than an exact comparison with zero.
      if (Mathf.Abs (Time.timeScale) <= float.Epsilon)
      {
        if (GUILayout.Button ("Resume"))
        {
          Time.timeScale = 1;
        }
      }
      else
      {
        if (GUILayout.Button ("Pause"))
        {
          Time.timeScale = 0;
        }
      }
      if (GUILayout.Button (">"))
      {
        gui_scale_factor += 0.125f;
      }
      GUILayout.EndHorizontal ();

      GUILayout.BeginHorizontal();
      // The slider sets how many seconds Update waits between FPS recalculations, from 0 to 1.
      fps_update_delay = GUILayout.HorizontalSlider (fps_update_delay, 0, 1);
      GUILayout.Button(string.Format("{0,6:0.00}", fps), GUILayout.ExpandWidth(false));
      GUILayout.EndHorizontal ();

      if (GUILayout.Button("Logs"))
      {
        debug_gui.wndLogs.Show ();
      }

      GUILayout.Button("Scene");
      GUILayout.Button("Object");

      List<GuiWindow> ew = debug_gui.extraWindows;
      for (int i = 0; i < ew.Count; i++)
      {
        GuiWindow extraWnd = ew [i];
        if (GUILayout.Button (extraWnd.title))
        {
          extraWnd.Show ();
        }
      }

      current_level = GUILayout.HorizontalSlider(current_level, 0, UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings-1);
      // The slider is continuous and the value is rounded to a build index, e.g. 2.6 loads scene
      // 3.
      int level2load = Mathf.RoundToInt (current_level);
      if (GUILayout.Button("Load level " + level2load.ToString()))
      {
        UnityEngine.SceneManagement.SceneManager.LoadScene (level2load);
      }

    }
    #endregion



  }

  public class LogsWindow : GuiWindow
  {
    #region Member Variables

    /// <summary>
    /// Filter flags are static, so they are shared by every log window and kept across reopenings.
    /// </summary>
    static bool hide_Logs = false;
    static bool hide_Warnings = false;
    static bool hide_Errors = false;
    static bool use_tag_filter = true;
    public DebugGUI debug_gui;
    public string filterTag;
    /// <summary>
    /// One static style is shared by the toolbar and the body, and each sets its alignment before
    /// drawing.
    /// </summary>
    static GUIStyle btn_style = null;

    public LogsWindow() : base()
    {
      base.title = "Logs";
      base.windowRect = new Rect(0,0,200,200);
      this.minWindowSize.x = 128;
      this.Center ();
      base.BodyCallback = Draw_Body;
      base.ToolbarCallback = Draw_Toolbar;

    }

    #endregion

    #region Callbacks

    #endregion

    #region GUI Functions

    void InitStyles()
    {
      if(btn_style == null)
      {
        // It is created on first draw, inside the GUI pass where GUI.skin can be read.
        btn_style = new GUIStyle(GUI.skin.button);
        btn_style.alignment = TextAnchor.MiddleCenter;
        btn_style.margin = new RectOffset (0, 0, 0, 0);
      }
    }

    void Draw_Toolbar(GuiWindow wnd)
    {
      InitStyles ();
      btn_style.alignment = TextAnchor.MiddleCenter;
      GUI.color = wnd.GUI_color;
      if (GUILayout.Button("Clear", btn_style))
      {
        logs.Clear ();
      }

      GUI.color = Color.green;
      if(use_tag_filter == false)
      {
        GUI.color = GUI.color.SetA (0.5f);
      }
      use_tag_filter = GUILayout.Toggle (use_tag_filter, "#", btn_style);

      GUI.color = Log.color_log;
      if(hide_Logs == true)
      {
        GUI.color = GUI.color.SetA(0.5f);
      }
      // The toggle shows a visible state, so the hide flag stores its inverse. The tint is the
      // type's colour, passed through SetA(0.5f) while that type is hidden.
      hide_Logs = !GUILayout.Toggle (!hide_Logs, ".", btn_style);
      GUI.color = Log.color_warning;
      if(hide_Warnings == true)
      {
        GUI.color = GUI.color.SetA(0.5f);
      }
      hide_Warnings = !GUILayout.Toggle (!hide_Warnings, "?", btn_style);
      GUI.color = Log.color_error;
      if(hide_Errors == true)
      {
        GUI.color = GUI.color.SetA(0.5f);
      }
      hide_Errors = !GUILayout.Toggle (!hide_Errors, "!", btn_style);

      GUI.color = wnd.GUI_color;

    }

    void Draw_Body(GuiWindow wnd)
    {
      InitStyles ();
      btn_style.alignment = TextAnchor.MiddleLeft;
      // check if filter applies
      bool checkTag = !string.IsNullOrEmpty (filterTag) && use_tag_filter;

      // print all logs here
      for (LinkedListNode<Log> logNode = DebugGUI.logs.First; logNode != null; logNode = logNode.Next)
      {
        // Entries are drawn oldest first, in insertion order. With the tag filter active, an entry
        // is skipped unless its tag equals filterTag exactly, so untagged entries are skipped too.
        Log entry = logNode.Value;

        if (hide_Logs == true && entry.isLog == true) continue;
        if (hide_Warnings == true && entry.isWarning == true) continue;
        if (hide_Errors == true && entry.isError == true) continue;
        if (checkTag && filterTag != entry.tag) continue;
        GUI.contentColor = entry.color;
        GUI.backgroundColor = GUI.contentColor.SetA(0);
        if (GUILayout.Button(entry.logString, btn_style, GUILayout.ExpandWidth(false)))
        {
          debug_gui.wndInfobox.ShowContent (
            entry.logString + "\n\n" + entry.stackTrace, GUI.contentColor);
        }



      }
    }
    #endregion
  }

  public class InfoboxWindow : GuiWindow
  {
    #region Member Variables

    public DebugGUI debug_gui;
    public string content = "";
    public Color color = Color.white;

    static GUIStyle btn_style;

    public InfoboxWindow() : base()
    {
      base.title = "Info";
      base.windowRect = new Rect(0,0,200,200);
      this.Center ();
      base.BodyCallback = Draw_Body;


    }

    #endregion

    #region Callbacks

    #endregion

    #region GUI Functions

    void InitStyles()
    {
      if(btn_style == null)
      {
        btn_style = new GUIStyle(GUI.skin.button);
        btn_style.alignment = TextAnchor.MiddleCenter;
        btn_style.margin = new RectOffset (0, 0, 0, 0);
        btn_style.wordWrap = true;
      }
    }

    void Draw_Body(GuiWindow wnd)
    {
      InitStyles ();
      GUI.contentColor = color;
      if (GUILayout.Button(content, btn_style, GUILayout.ExpandHeight (true), GUILayout.ExpandWidth(true)))
      {
        // Clicking anywhere on the content closes the box.
        wnd.is_visible =false;
      }
    }
    public void ShowContent(string content, Color color)
    {
      // Trim is called on content, so it must not be null.
      this.content = content.Trim ();
      this.color = color;
      Show ();
    }
    #endregion
  }

  #endregion

  #region Public Methods

  public bool ShowGUI = true;
  public bool StartHidden = true;

  public bool CenterOnShow = true;

  public float clickTimeWindow = 1.0f;
  public float thresholdNear = 20;
  public float thresholdFar = 40;

  List<Vector2> clicks = new List<Vector2>();
  float lastTimeClick = 0;


  #region GUI
  public static float GUIScaleFactor
  {
    get
    {
      // The clamp is written back to the static field. The result is PixelsPerCm times 0.5 / 20
      // times 2 to the power of the factor: at 40 pixels per cm and factor 0.5, 40 * 0.025 * 1.414
      // gives about 1.41.
      gui_scale_factor = Mathf.Clamp (gui_scale_factor, -1, 1);
      float base_scale = 20;
      return PlatformUtils.PixelsPerCm * 0.5f / base_scale * Mathf.Pow (2, gui_scale_factor);
    }
  }


  public MainDebugWindow wndMain;
  public LogsWindow wndLogs;
  public InfoboxWindow wndInfobox;

  static float gui_scale_factor = 0;
  static float fps = 0;
  static float fps_frames = 0;
  static float fps_last_update = 0;
  static float fps_update_delay = 0.1f;

  public List<GuiWindow> extraWindows = new List<GuiWindow>();
  #endregion
  #endregion

  void OnEnable()
  {
    InitWindows ();
    Application.logMessageReceived += HandleLog;
  }

  void OnDisable()
  {
    Application.logMessageReceived -= HandleLog;
  }

  void Update()
  {
    // Real time is used so FPS stays measurable while timeScale is 0. For example, 12 frames over
    // 0.2 s gives 60.
    float now = Time.realtimeSinceStartup;
    fps_frames++;
    if (now > fps_last_update + fps_update_delay)
    {
      fps = fps_frames / (now - fps_last_update);
      fps_last_update = now;
      fps_frames = 0;
    }

    Vector2 newClick = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

    if(Input.GetMouseButtonDown(0) == true)
    {
      // first we check time window
      if(Mathf.Abs(now - lastTimeClick) > clickTimeWindow)
      {
        clicks.Clear();
      }

      clicks.Add(newClick);
      // Only the last three clicks are kept, so after three the window slides one click at a time.
      if(clicks.Count > 3)
      {
        clicks.RemoveRange(0, clicks.Count - 3);
      }

      if(clicks.Count == 3)
      {
        // The gesture needs the second click far from the first and the third back near the first.
        // Clicks at (100,100), (200,100) and (105,98) give distances 100 > 40 and about 5.4 < 20,
        // which opens the main window.
        Vector2 v1 = clicks[1] - clicks[0];
        Vector2 v3 = clicks[0] - clicks[2];
        if(v1.magnitude > thresholdFar && v3.magnitude < thresholdNear)
        {
          wndMain.Show ();
        }

      }

      lastTimeClick = now;
    }
  }
  #region Other GUI Windows

  public void AddExtraWindow(GuiWindow wnd)
  {
    extraWindows.Add (wnd);
  }

  /// <summary>
  /// Returns the first window with a matching title, so with duplicate titles only the first is
  /// found or removed by title.
  /// </summary>
  public GuiWindow FindExtraWindow(string title)
  {
    for (int i = 0; i < extraWindows.Count; i++)
    {
      if (extraWindows [i].title == title)
      {
        return extraWindows [i];
      }
    }
    return null;
  }

  public void RemoveExtraWindow(string title)
  {
    GuiWindow wnd = FindExtraWindow (title);
    if (wnd != null)
    {
      extraWindows.Remove (wnd);
    }
  }

  public void RemoveExtraWindow(GuiWindow wnd)
  {
    
    // Removing a window that isn't in the list just returns false, and any exception is discarded.
    try
    {
      extraWindows.Remove (wnd);
    }
    catch (Exception)
    {
    }

  }

  #endregion


  public void InitWindows(bool force_show = false)
  {
    if (force_show)
    {
      // Forcing activates the object and component and clears StartHidden, so the main window is
      // shown below.
      gameObject.SetActive (true);
      enabled = true;
      ShowGUI = true;
      StartHidden = false;
    }

    // Windows are created only when missing, so repeated enables reuse the same windows and their
    // state.
    if (wndMain == null)
    {
      wndMain = new MainDebugWindow();
      wndMain.debug_gui = this;
    }
    if (wndLogs == null)
    {
      wndLogs = new LogsWindow();
      wndLogs.debug_gui = this;
    }

    if (wndInfobox == null)
    {
      wndInfobox = new InfoboxWindow();
      wndInfobox.debug_gui = this;
    }
      
    if (StartHidden == false)
    {
      wndMain.Show ();
    }

  }
}
