// Stand-in for Unity's immediate-mode GUI (Unity engine): GUI, GUILayout (+ scopes), GUILayoutOption, GUIStyle, GUIStyleState, GUISkin, GUIContent. Nothing is drawn; a button reports the click the player gives it by its text (QueueClick, taken by the next OnGUI pass). One family, one file.
using System;

namespace UnityEngine
{
    public static class GUI
    {
        public static GUISkin skin { get; set; }
        public static bool enabled { get; set; } = true;
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static int depth { get; set; }
        public static bool changed { get; set; }
        // The player's click on a button, named by its text: the player loop calls OnGUI once for it (the mouse-up event),
        // and the first button of that text drawn in that pass reports it.
        internal static string s_Click;
        public static void QueueClick(string text) => s_Click = text;
        internal static bool Clicked(string text) { if (s_Click == null || s_Click != text) return false; s_Click = null; return true; }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static bool Button(Rect position, string text) => Clicked(text);
        /// <summary>
        /// The text comes back unchanged, so nothing typed ever reaches a field here; Unity returns
        /// the edited text.
        /// </summary>
        public static string TextField(Rect position, string text) => text;
    }

    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    public static class GUILayout
    {
        static readonly GUILayoutOption s_Option = new GUILayoutOption();
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Clicked(text);
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Clicked(text);
        /// <summary>
        /// The value comes back unchanged, so a toggle never flips in this stub, unlike Unity,
        /// where a click inverts it.
        /// </summary>
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) => text;
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(string style, params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(string style, params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        /// <summary>
        /// Every size and expand option gives the same shared empty object, so layout sizes are
        /// ignored here, unlike Unity's options, which carry them.
        /// </summary>
        public static GUILayoutOption Width(float width) => s_Option;
        public static GUILayoutOption Height(float height) => s_Option;
        public static GUILayoutOption MinWidth(float minWidth) => s_Option;
        public static GUILayoutOption MaxWidth(float maxWidth) => s_Option;
        public static GUILayoutOption MinHeight(float minHeight) => s_Option;
        public static GUILayoutOption MaxHeight(float maxHeight) => s_Option;
        public static GUILayoutOption ExpandWidth(bool expand) => s_Option;
        public static GUILayoutOption ExpandHeight(bool expand) => s_Option;

        public class HorizontalScope : IDisposable
        {
            public HorizontalScope(params GUILayoutOption[] options) { }
            public HorizontalScope(string style, params GUILayoutOption[] options) { }
            public HorizontalScope(GUIStyle style, params GUILayoutOption[] options) { }
            public void Dispose() { }
        }
        public class VerticalScope : IDisposable
        {
            public VerticalScope(params GUILayoutOption[] options) { }
            public VerticalScope(string style, params GUILayoutOption[] options) { }
            public VerticalScope(GUIStyle style, params GUILayoutOption[] options) { }
            public void Dispose() { }
        }
        public class AreaScope : IDisposable
        {
            public AreaScope(Rect screenRect) { }
            public AreaScope(Rect screenRect, string content) { }
            public void Dispose() { }
        }
        public class ScrollViewScope : IDisposable
        {
            public Vector2 scrollPosition { get; }
            public bool handleScrollWheel { get; set; } = true;
            public ScrollViewScope(Vector2 scrollPosition, params GUILayoutOption[] options) { this.scrollPosition = scrollPosition; }
            public void Dispose() { }
        }
    }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    [Serializable]
    public class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Only the name, alignment, font size, wrapping, rich text and normal text colour are
        /// copied; Unity's copy constructor copies every setting of the style.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; alignment = other.alignment; fontSize = other.fontSize; wordWrap = other.wordWrap; richText = other.richText; normal = new GUIStyleState { textColor = other.normal.textColor };
        }
        public string name { get; set; } = "";
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public static GUIStyle none => new GUIStyle();
        /// <summary>
        /// A fresh style carrying only the name is made; Unity instead looks the name up in the
        /// current skin.
        /// </summary>
        public static implicit operator GUIStyle(string str) => new GUIStyle { name = str };
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle { name = "Label" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "Button" };
        public GUIStyle box { get; set; } = new GUIStyle { name = "Box" };
        public GUIStyle textField { get; set; } = new GUIStyle { name = "TextField" };
        public GUIStyle GetStyle(string styleName) => styleName switch { "Label" => label, "Button" => button, "Box" => box, "TextField" => textField, _ => new GUIStyle { name = styleName } };
        /// <summary>
        /// A name other than the four known ones gives a new blank style here; Unity's FindStyle
        /// gives null for it.
        /// </summary>
        public GUIStyle FindStyle(string styleName) => GetStyle(styleName);
    }

    [Serializable]
    public class GUIContent
    {
        public string text { get; set; } = "";
        public string tooltip { get; set; } = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public static GUIContent none => new GUIContent();
    }
}
