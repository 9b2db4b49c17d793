// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI that draws nothing; a button reads as pressed only when a caller names it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIContent
    {
        public string text;
        public string tooltip;

        public GUIContent(string text, string tooltip)
        {
            this.text = text;
            this.tooltip = tooltip;
        }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        // Labels of the buttons that read as pressed, set by a host or a test; they count for the next frame's OnGUI only.
        public static readonly HashSet<string> PressedButtons = new HashSet<string>();

        public static bool Button(Rect position, string text)
        {
            return PressedButtons.Contains(text);
        }

        internal static void Reset()
        {
            PressedButtons.Clear();
        }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUI.PressedButtons.Contains(text);
        }

        public static void Label(string text, params GUILayoutOption[] options) { }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return text;
        }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }
    }
}
