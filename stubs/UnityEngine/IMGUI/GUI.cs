// Engine stand-in: the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIUtility) that the developer
// tools draw with. There is no screen: nothing is drawn, a button is never pressed (false), a text
// area hands back its text and a scroll view keeps its position.
namespace UnityEngine
{
    public class GUI
    {
        public static bool Button(Rect position, string text) { return false; }

        /// <summary>Draws a box; nothing to draw on here.</summary>
        public static void Box(Rect position, string text) { }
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

        public static bool Button(string text, params GUILayoutOption[] options) { return false; }

        public static void Label(string text, params GUILayoutOption[] options) { }

        public static string TextField(string text, params GUILayoutOption[] options) { return text; }

        public static string TextArea(string text, params GUILayoutOption[] options) { return text; }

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
