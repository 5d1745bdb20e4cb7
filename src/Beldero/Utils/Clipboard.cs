/*
 * Reads and writes the system clipboard either through GUIUtility's systemCopyBuffer property,
 * found by reflection, or through an IMGUI TextEditor doing paste and copy.
 */
using System.Reflection;
using UnityEngine;

namespace Beldero.Utils {
    public static class Clipboard {
        /// <summary>
        /// get the str in clipboard（by system method or text editor method）
        /// </summary>
        public static string Get(int mode = 0) {
            // Modes 0 and 1 both use the reflected property. Any other value uses the TextEditor
            // path.
            if (mode == 0) mode = 1;
            if (mode == 1) {
                if (systemCopyBufferProperty == null) InitCopyBufferProperty();
                return systemCopyBufferProperty.GetValue(null, null) as string;
            } else {
                // A fresh TextEditor pastes the clipboard into its own text, which is then
                // returned.
                TextEditor textEditor = new TextEditor();
                textEditor.Paste();
                return textEditor.text;
            }
        }
        /// <summary>
        /// set the str to clipboard（by system method or text editor method）
        /// </summary>
        public static void Set(string data, bool even_empty = true, int mode = 0) {
            // With even_empty false, null or empty data leaves the clipboard unchanged.
            if (!even_empty && string.IsNullOrEmpty(data))
                return;
            if (mode == 0) mode = 1;
            if (mode == 1) {
                if (systemCopyBufferProperty == null) InitCopyBufferProperty();
                systemCopyBufferProperty.SetValue(null, data, null);
            } else {
                TextEditor textEditor = new TextEditor();
                textEditor.text = data;
                textEditor.SelectAll();
                textEditor.Copy();
            }
        }
        static PropertyInfo systemCopyBufferProperty;
        /// <summary>
        /// Looks up a static property, public or not. The result is cached in a static field and filled
        /// on the first call that needs it.
        /// </summary>
        static void InitCopyBufferProperty() {
            BindingFlags flags
                = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
            systemCopyBufferProperty =
                typeof(GUIUtility).GetProperty(
                    "systemCopyBuffer",
                    flags
                );
        }
    }
}
