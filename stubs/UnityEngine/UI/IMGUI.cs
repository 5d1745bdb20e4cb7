// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIContent, GUIUtility, TextEditor, RectOffset, TextAnchor):
// it lays out and draws nothing; a control is pressed only through StandIn.Engine.PressGUIControl; windows call their function
// once per call; state (colours, matrix, skin) is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum TextAnchor { UpperLeft = 0, MiddleLeft = 3, MiddleCenter = 4 }

	public class RectOffset {
		public int left, right, top, bottom;
		public RectOffset() {}
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIContent {}

	public class GUIStyle {
		public TextAnchor alignment;
		public RectOffset margin = new RectOffset();
		public bool wordWrap;
		public GUIStyle() {}
		public GUIStyle(GUIStyle other) {
			alignment = other.alignment; wordWrap = other.wordWrap;
			margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
		}
	}

	public sealed class GUISkin : ScriptableObject {
		public GUIStyle button = new GUIStyle { alignment = TextAnchor.MiddleCenter };
	}

	public sealed class GUILayoutOption {
		internal GUILayoutOption() {}
	}

	public class GUI {
		public delegate void WindowFunction(int id);

		static GUISkin s_Skin;
		public static GUISkin skin {
			get { if (!s_Skin) s_Skin = ScriptableObject.CreateInstance<GUISkin>(); return s_Skin; }
			set => s_Skin = value;
		}
		public static Color color = Color.white, contentColor = Color.white, backgroundColor = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		/// <summary>
		/// Hands back clientRect as given, whereas in Unity the returned rectangle carries any move
		/// the user made to the window.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { func(id); return clientRect; }
		/// <summary>
		/// Does nothing here, while Unity's DragWindow lets the user drag the window about.
		/// </summary>
		public static void DragWindow() {}

		internal static void StandInReset() {
			s_Skin = null;
			color = contentColor = backgroundColor = Color.white;
			matrix = Matrix4x4.identity;
		}
	}

	public class GUILayout {
		public static void BeginHorizontal(params GUILayoutOption[] options) {}
		public static void EndHorizontal() {}
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() {}
		public static void FlexibleSpace() {}
		// The texts of the labels and buttons drawn, in order (tests read and clear it); nothing is laid out.
		internal static readonly List<string> StandInDrawn = new List<string>();
		static string pressed;
		internal static void StandInPress(string text) => pressed = text;
		static bool Pressed(string text) { if (pressed != text) return false; pressed = null; return true; }
		internal static void StandInReset() { StandInDrawn.Clear(); pressed = null; }
		public static void Label(string text, params GUILayoutOption[] options) => StandInDrawn.Add(text);
		public static bool Button(string text, params GUILayoutOption[] options) { StandInDrawn.Add(text); return Pressed(text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => Button(text, options);
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => Pressed(text) ? !value : value;
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) => Toggle(value, text, options);
		/// <summary>
		/// Gives back value untouched because no input ever moves it, whereas Unity returns the
		/// value the user dragged the slider to.
		/// </summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
		public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
		public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();
	}

	public class GUIUtility {
		public static string systemCopyBuffer {
			get => StandIn.Device.Clipboard ?? "";
			set => StandIn.Device.Clipboard = value;
		}
	}

	// Copy and Paste go through the clipboard (GUIUtility.systemCopyBuffer).
	public class TextEditor {
		public string text = "";
		public int cursorIndex, selectIndex;

		int SelStart => Math.Min(Math.Min(cursorIndex, selectIndex), text.Length);
		int SelLength => Math.Min(Math.Max(cursorIndex, selectIndex), text.Length) - SelStart;

		public void SelectAll() { selectIndex = 0; cursorIndex = text.Length; }
		public void Copy() { if (SelLength > 0) GUIUtility.systemCopyBuffer = text.Substring(SelStart, SelLength); }
		public bool Paste() {
			string clip = GUIUtility.systemCopyBuffer;
			if (string.IsNullOrEmpty(clip)) return false;
			int start = SelStart;
			text = text.Remove(start, SelLength).Insert(start, clip);
			cursorIndex = selectIndex = start + clip.Length;
			return true;
		}
	}
}
