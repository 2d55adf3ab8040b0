// Engine stand-in: the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIUtility) that the developer
// tools and the log draw with. There is no screen: each OnGUI pass records what it draws (its kind
// and text), which the host prints. A button is pressed when the host clicks its text: it answers
// true once, on the next pass. A click on a text field's text gives it the keyboard focus (else the
// first field drawn has it), and the focused field takes, on the next pass, the text the host types.
// A scroll view keeps its position.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        static List<KeyValuePair<string, string>> drawing = new List<KeyValuePair<string, string>>();
        static List<KeyValuePair<string, string>> drawn = new List<KeyValuePair<string, string>>();
        static string clicked;
        static string typed;
        static int focus;
        static int fields;

        public static bool Button(Rect position, string text) { return Pressed(text); }

        public static void Box(Rect position, string text) { Draw("box", text); }

        /// <summary>Stand-in API, not the engine's: what the last OnGUI pass drew, as (kind, text).</summary>
        public static IList<KeyValuePair<string, string>> Drawn { get { return drawn.AsReadOnly(); } }

        /// <summary>
        /// Stand-in API, not the engine's: clicks the button (or focuses the text field) that the last
        /// pass drew with this text; false when there is none.
        /// </summary>
        public static bool Click(string text)
        {
            int field = 0;
            foreach (KeyValuePair<string, string> control in drawn)
            {
                if (control.Value == text && control.Key == "button")
                {
                    clicked = text;
                    return true;
                }
                if (control.Key == "field" || control.Key == "area")
                {
                    if (control.Value == text)
                    {
                        focus = field;
                        return true;
                    }
                    field++;
                }
            }
            return false;
        }

        /// <summary>Stand-in API, not the engine's: types the text into the focused text field; false when none was drawn.</summary>
        public static bool Type(string text)
        {
            int count = drawn.FindAll(c => c.Key == "field" || c.Key == "area").Count;
            if (count == 0) return false;
            if (focus >= count) focus = 0;
            typed = text;
            return true;
        }

        internal static void BeginPass()
        {
            drawing.Clear();
            fields = 0;
        }

        /// <summary>A click or typing lasts one pass.</summary>
        internal static void EndPass()
        {
            List<KeyValuePair<string, string>> last = drawn;
            drawn = drawing;
            drawing = last;
            clicked = null;
            typed = null;
        }

        internal static void Draw(string kind, string text)
        {
            drawing.Add(new KeyValuePair<string, string>(kind, text ?? ""));
        }

        internal static bool Pressed(string text)
        {
            Draw("button", text);
            if (clicked == null || clicked != text) return false;
            clicked = null;
            return true;
        }

        internal static string Field(string kind, string text)
        {
            if (fields++ == focus && typed != null)
            {
                text = typed;
                typed = null;
            }
            Draw(kind, text);
            return text;
        }
    }

    /// <summary>A size constraint of an automatic-layout control.</summary>
    public sealed class GUILayoutOption
    {
        internal enum Type
        {
            fixedWidth,
            fixedHeight
        }

        internal readonly Type type;
        internal readonly object value;

        internal GUILayoutOption(Type type, object value)
        {
            this.type = type;
            this.value = value;
        }
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Type.fixedWidth, width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Type.fixedHeight, height); }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Draw("label", text); }

        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field("field", text); }

        public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Field("area", text); }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }

        /// <summary>Closes the scroll view that BeginScrollView opened; nothing was laid out.</summary>
        public static void EndScrollView() { }
    }

    public class GUIUtility
    {
        /// <summary>The system clipboard: here a text the process keeps.</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    /// <summary>Offsets of a rectangle's four edges.</summary>
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState onHover { get; set; } = new GUIStyleState();
        public RectOffset padding { get; set; } = new RectOffset();
    }
}
