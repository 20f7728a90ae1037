// Stand-in for Unity's immediate-mode GUI, headless: controls answer the host's queued input
// and note themselves in the screen dump (see Host).
using System.Linq;

namespace UnityEngine
{
    public enum TextAnchor
    {
        MiddleLeft,
        MiddleCenter
    }

    public enum ScaleMode
    {
        ScaleToFit
    }

    public enum EventType
    {
        MouseDown,
        KeyDown,
        Repaint,
        Layout,
        Used
    }

    public class Event
    {
        public static Event current;

        public EventType type;
        // A click's button text, or a typing's text; the number says which control.
        internal string text;
        internal int number;
        // The clicks name controls, so the mouse lies outside every rect, but inside the window
        // whose button the click hits (see GUI.Window).
        public Vector2 mousePosition = new Vector2(-1, -1);

        public void Use()
        {
            type = EventType.Used;
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public RectOffset margin;
        public bool wordWrap;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            normal.textColor = other.normal.textColor;
            alignment = other.alignment;
            margin = other.margin;
            wordWrap = other.wordWrap;
        }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle textArea = new GUIStyle();
    }

    public class GUIContent
    {
        public string text;
        public Texture image;

        public GUIContent(string text, Texture image)
        {
            this.text = text;
            this.image = image;
        }

        public override string ToString()
        {
            return image ? text + "[image " + image.width + "x" + image.height + "]" : text;
        }
    }

    public class GUILayoutOption
    {
        internal float? width, height;
    }

    public static class GUIUtility
    {
        public static int keyboardControl;
        public static int hotControl;
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static bool enabled = true;
        public static Color color = Color.white;
        public static int depth;
        public static GUISkin skin = new GUISkin();

        /// <summary>
        /// This stub ignores the rect and matches a click by button text and count (see
        /// Host.Press), unlike Unity, which tests the mouse position against position.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            return Host.Press(text);
        }

        public static void Label(Rect position, string text)
        {
            Host.Note("label: " + text);
        }

        public static void Label(Rect position, GUIContent content)
        {
            Host.Note("label: " + content);
        }

        public static string TextField(Rect position, string text)
        {
            return Host.Text("text field", text);
        }

        public static string TextArea(Rect position, string text)
        {
            return Host.Text("text area", text);
        }

        /// <summary>Draws the window's function at once.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Host.Note("window: " + text);
            Host.window = clientRect;
            func(id);
            Host.window = null;
            return clientRect;
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            Host.Note("texture " + image.width + "x" + image.height + " in " + position.width + "x" + position.height);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            DrawTexture(position, image, scaleMode);
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption { width = width };
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption { height = height };
        }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        /// <summary>
        /// These are empty here, so every layout control stacks down at full screen width, whereas
        /// Unity places controls between BeginHorizontal and EndHorizontal side by side.
        /// </summary>
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void BeginVertical() { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
        public static void EndScrollView() { }

        public static void Space(float pixels)
        {
            Host.Next(pixels);
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            Host.Next(Height(options));
            Host.Note("label: " + text);
        }

        /// <summary>
        /// This stub ignores the style, whereas Unity draws and sizes the label with it.
        /// </summary>
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Label(text, options);
        }

        public static void Box(string text, params GUILayoutOption[] options)
        {
            Rect r = Host.Next(Height(options));
            Host.Note("box " + (options.Select(o => o.width).FirstOrDefault(w => w != null) ?? r.width) + "x" + r.height + ": " + text);
        }

        public static void Box(Texture image, params GUILayoutOption[] options)
        {
            Box("texture " + image.width + "x" + image.height, options);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Host.Next(Height(options));
            return Host.Press(text);
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            Host.Next(Height(options));
            return Host.Text("text field", text);
        }

        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            Host.Next(Height(options));
            return Host.Text("text area", text);
        }

        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return TextArea(text, options);
        }

        /// <summary>Each cell is a button; returns the clicked cell, else the selected one.</summary>
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            Host.Next(Height(options));
            int chosen = selected;
            for (int i = 0; i < texts.Length; i++)
                if (Host.Press(texts[i], i == selected ? " (selected)" : string.Empty))
                    chosen = i;
            return chosen;
        }

        static float Height(GUILayoutOption[] options)
        {
            return options.Select(o => o.height).FirstOrDefault(h => h != null) ?? 20;
        }
    }

    public static class GUILayoutUtility
    {
        /// <summary>
        /// This stub ignores the width and gives a screen-wide rect, unlike Unity, which reserves a
        /// rect of the given size.
        /// </summary>
        public static Rect GetRect(float width, float height)
        {
            return Host.Next(height);
        }

        public static Rect GetLastRect()
        {
            return Host.lastRect;
        }
    }
}
