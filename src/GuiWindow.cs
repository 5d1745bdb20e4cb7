using System;
using System.Collections.Generic;
using UnityEngine;

// A debug console window. Show() puts it on screen: a "GuiWindows" object, kept across scenes, draws every visible window
// each frame through IMGUI (toolbar, close button, scrolled body), scaled by DebugGUI.GUIScaleFactor, unless the scene's
// DebugGUI has ShowGUI off.
public class GuiWindow
{
  static int last_id;
  static Host host;

  public string title = "";
  public Rect windowRect = new Rect(0, 0, 200, 200);
  public Vector2 minWindowSize = new Vector2(64, 64);
  public Vector2 scrollPosition;
  public Color GUI_color = Color.white;
  public bool is_visible;
  public Action<GuiWindow> BodyCallback;
  public Action<GuiWindow> ToolbarCallback;

  readonly int id = ++last_id;
  bool just_shown;

  // Puts the window in the middle of the screen, in scaled GUI units.
  public void Center()
  {
    float s = DebugGUI.GUIScaleFactor;
    Rect r = windowRect;
    windowRect = new Rect((Screen.width / s - r.width) * 0.5f, (Screen.height / s - r.height) * 0.5f, r.width, r.height);
  }

  public void Show()
  {
    is_visible = just_shown = true;
    if (host == null)
    {
      GameObject go = new GameObject("GuiWindows");
      UnityEngine.Object.DontDestroyOnLoad(go);
      host = go.AddComponent<Host>();
    }
    if (!host.windows.Contains(this))
    {
      host.windows.Add(this);
    }
  }

  void Draw(int window_id)
  {
    GUILayout.BeginHorizontal();
    if (ToolbarCallback != null)
    {
      ToolbarCallback(this);
    }
    GUILayout.FlexibleSpace();
    if (GUILayout.Button("X", GUILayout.ExpandWidth(false)))
    {
      is_visible = false;
    }
    GUILayout.EndHorizontal();
    scrollPosition = GUILayout.BeginScrollView(scrollPosition);
    if (BodyCallback != null)
    {
      BodyCallback(this);
    }
    GUILayout.EndScrollView();
    GUI.DragWindow();
  }

  class Host : MonoBehaviour
  {
    internal readonly List<GuiWindow> windows = new List<GuiWindow>();

    void OnGUI()
    {
      windows.RemoveAll(w => !w.is_visible);
      DebugGUI gui = FindObjectOfType<DebugGUI>();
      if (gui != null && !gui.ShowGUI)
      {
        return;
      }
      float s = DebugGUI.GUIScaleFactor;
      GUI.matrix = Matrix4x4.Scale(new Vector3(s, s, 1));
      foreach (GuiWindow w in windows.ToArray())
      {
        if (w.just_shown && (gui == null || gui.CenterOnShow))
        {
          w.Center();
        }
        w.just_shown = false;
        Rect r = w.windowRect;
        r.width = Mathf.Max(r.width, w.minWindowSize.x);
        r.height = Mathf.Max(r.height, w.minWindowSize.y);
        GUI.color = w.GUI_color;
        w.windowRect = GUI.Window(w.id, r, w.Draw, w.title);
      }
      GUI.color = Color.white;
      GUI.matrix = Matrix4x4.identity;
    }
  }
}
