// Stand-in driver (no Unity counterpart): resets the engine between runs, steps frames, registers scenes (the build
// settings), collects the log, feeds Input and IMGUI presses to the game and sends the application's pause and resume.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
	public static class Engine
	{
		public static readonly List<string> Log = new List<string>();
		static bool stepping;
		static List<MethodInfo> resets;

		// Destroys every object (with OnDisable/OnDestroy) and calls every static StandInReset() of the stand-ins (Object's first).
		public static void Reset()
		{
			stepping = false;
			foreach (var o in UnityEngine.Object.StandInAll())
				if (o is GameObject g && g.transform.parent == null)
					try { StandInLoop.DestroyNow(g); } catch (Exception e) { Console.WriteLine("StandIn.Engine.Reset: " + e); }
			foreach (var o in UnityEngine.Object.StandInAll()) o.destroyed = true;
			if (resets == null)
			{
				resets = new List<MethodInfo>();
				var types = typeof(Engine).Assembly.GetTypes();
				Array.Sort(types, (x, y) => string.CompareOrdinal(x.FullName, y.FullName));
				foreach (var t in types)
				{
					var m = t.ContainsGenericParameters ? null : t.GetMethod("StandInReset", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (m != null) resets.Insert(t == typeof(UnityEngine.Object) ? 0 : resets.Count, m);
				}
			}
			foreach (var m in resets) m.Invoke(null, null);
			Log.Clear();
		}

		public static void Step(int frames = 1)
		{
			if (stepping) throw new InvalidOperationException("StandIn.Engine.Step cannot run inside a frame.");
			stepping = true;
			try { for (int i = 0; i < frames; i++) StandInLoop.Frame(); }
			finally { stepping = false; }
		}

		public static void AddScene(string name, Action build) => SceneManager.StandInAdd(name, build);

		public static void SetMousePosition(Vector3 position) => Input.StandInSetMousePosition(position);
		public static void SetMouseButton(int button, bool down) => Input.StandInSetMouseButton(button, down);
		public static void SetTouches(params Touch[] touches) => Input.StandInSetTouches(touches);
		public static void SetKey(KeyCode key, bool down) => Input.StandInSetKey(key, down);
		public static void SetAxis(string axisName, float value) => Input.StandInSetAxis(axisName, value);
		// The next IMGUI Button drawn with this text answers true once; the next Toggle with it answers its flipped value once.
		public static void PressGUIControl(string text) => GUILayout.StandInPress(text);

		// The app goes to the background (true) or comes back (false): OnApplicationPause to every active behaviour.
		public static void Pause(bool paused)
		{
			foreach (var m in StandInLoop.Snapshot<MonoBehaviour>())
				if (m.isActiveAndEnabled) StandInLoop.Send(m, "OnApplicationPause", paused, true);
		}
	}
}
