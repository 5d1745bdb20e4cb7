// Stand-in for UnityEngine.Input: pointer, touches, keys, axes and buttons as StandIn.Engine's setters feed them;
// Down/Up flags hold from the change until the end of that frame. Default axes: Horizontal/Vertical (arrows),
// Submit (Return, KeypadEnter, Space), Cancel (Escape); any name also reads a value set with StandInSetAxis.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Vector3 mouse, touchMouse;
		static bool touchMouseValid, reset;
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static Touch[] touchList = new Touch[0];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> axesDown = new HashSet<string>(), axesUp = new HashSet<string>();
		/// <summary>
		/// Horizontal and Vertical read only the arrow keys here, whereas Unity's default input
		/// settings also map A/D and W/S and define further axes such as Fire1, Jump, Mouse X and
		/// Mouse Y.
		/// </summary>
		static readonly Dictionary<string, KeyCode[][]> keyAxes = new Dictionary<string, KeyCode[][]>
		{
			{ "Horizontal", new[] { new[] { KeyCode.LeftArrow }, new[] { KeyCode.RightArrow } } },
			{ "Vertical", new[] { new[] { KeyCode.DownArrow }, new[] { KeyCode.UpArrow } } },
			{ "Submit", new[] { new KeyCode[0], new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space } } },
			{ "Cancel", new[] { new KeyCode[0], new[] { KeyCode.Escape } } },
		};

		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;

		public static Vector3 mousePosition
		{
			get { return simulateMouseWithTouches && touchMouseValid ? touchMouse : mouse; }
		}

		static bool SimulatedTouch(out TouchPhase phase)
		{
			phase = touchList.Length > 0 ? touchList[0].phase : TouchPhase.Canceled;
			return simulateMouseWithTouches && touchList.Length > 0;
		}

		public static bool GetMouseButton(int button)
		{
			TouchPhase p;
			return button >= 0 && button < 3 && (held[button]
				|| button == 0 && SimulatedTouch(out p) && p != TouchPhase.Ended && p != TouchPhase.Canceled);
		}

		public static bool GetMouseButtonDown(int button)
		{
			TouchPhase p;
			return !reset && button >= 0 && button < 3 && (down[button] || button == 0 && SimulatedTouch(out p) && p == TouchPhase.Began);
		}

		public static bool GetMouseButtonUp(int button)
		{
			TouchPhase p;
			return !reset && button >= 0 && button < 3 && (up[button]
				|| button == 0 && SimulatedTouch(out p) && (p == TouchPhase.Ended || p == TouchPhase.Canceled));
		}

		public static int touchCount
		{
			get { return multiTouchEnabled ? touchList.Length : Math.Min(1, touchList.Length); }
		}

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount)
				throw new ArgumentException("Index out of bounds.");
			return touchList[index];
		}

		public static Touch[] touches
		{
			get { var res = new Touch[touchCount]; Array.Copy(touchList, res, res.Length); return res; }
		}

		public static bool GetKeyUp(KeyCode key) { return !reset && keysUp.Contains(key); }

		public static bool anyKey
		{
			get { return !reset && (keys.Count > 0 || GetMouseButton(0) || GetMouseButton(1) || GetMouseButton(2)); }
		}

		static bool AnyKey(string axis, HashSet<KeyCode> set, int side)
		{
			KeyCode[][] map;
			if (!keyAxes.TryGetValue(axis, out map))
				return false;
			for (int s = 0; s < 2; s++)
				if (side < 0 || side == s)
					foreach (var k in map[s])
						if (set.Contains(k))
							return true;
			return false;
		}

		/// <summary>
		/// An axis name that is neither in the table above nor set with StandInSetAxis reads as 0
		/// here, whereas Unity throws an ArgumentException for an axis that is not set up;
		/// GetButtonDown and GetButtonUp behave the same way.
		/// </summary>
		public static float GetAxisRaw(string axisName)
		{
			float v;
			if (reset)
				return 0f;
			if (axes.TryGetValue(axisName, out v) && v != 0f)
				return v;
			return (AnyKey(axisName, keys, 1) ? 1f : 0f) - (AnyKey(axisName, keys, 0) ? 1f : 0f);
		}

		/// <summary>
		/// The raw value is returned unchanged, so a key press reads 1 at once, whereas Unity's
		/// GetAxis smooths keyboard axes by their sensitivity and gravity, so the value ramps up
		/// and down over several frames.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

		public static bool GetButtonDown(string buttonName)
		{
			return !reset && (axesDown.Contains(buttonName) || AnyKey(buttonName, keysDown, -1));
		}

		public static bool GetButtonUp(string buttonName)
		{
			return !reset && (axesUp.Contains(buttonName) || AnyKey(buttonName, keysUp, -1));
		}

		public static void ResetInputAxes()
		{
			reset = true;
		}

		internal static void StandInSetMousePosition(Vector3 position)
		{
			mouse = position;
			touchMouseValid = false;
		}

		internal static void StandInSetMouseButton(int button, bool isDown)
		{
			if (isDown != held[button])
			{
				held[button] = isDown;
				(isDown ? down : up)[button] = true;
			}
		}

		internal static void StandInSetTouches(Touch[] list)
		{
			touchList = list == null ? new Touch[0] : (Touch[])list.Clone();
			if (touchList.Length > 0)
			{
				touchMouse = touchList[0].position;
				touchMouseValid = true;
			}
		}

		internal static void StandInSetKey(KeyCode key, bool isDown)
		{
			if (isDown ? keys.Add(key) : keys.Remove(key))
				(isDown ? keysDown : keysUp).Add(key);
		}

		internal static void StandInSetAxis(string axisName, float value)
		{
			float old;
			axes.TryGetValue(axisName, out old);
			if ((old == 0f) != (value == 0f))
				(value != 0f ? axesDown : axesUp).Add(axisName);
			axes[axisName] = value;
		}

		internal static void StandInEndFrame()
		{
			Array.Clear(down, 0, 3);
			Array.Clear(up, 0, 3);
			keysDown.Clear();
			keysUp.Clear();
			axesDown.Clear();
			axesUp.Clear();
			reset = false;
			var next = new List<Touch>();
			foreach (var t in touchList)
			{
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
					continue;
				var s = t;
				s.phase = TouchPhase.Stationary;
				next.Add(s);
			}
			touchList = next.ToArray();
		}

		internal static void StandInReset()
		{
			StandInEndFrame();
			Array.Clear(held, 0, 3);
			keys.Clear();
			axes.Clear();
			touchList = new Touch[0];
			mouse = touchMouse = Vector3.zero;
			touchMouseValid = false;
			multiTouchEnabled = simulateMouseWithTouches = true;
		}
	}
}
